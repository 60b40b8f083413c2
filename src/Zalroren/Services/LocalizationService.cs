/*
 * Returns interface text in English or in the non-English language, chosen from
 * AppSettings.Language at the moment of each call. A static dictionary maps keys to translation
 * pairs, and T picks one slot from a pair, falling back to a text the caller supplies or to the
 * key itself. Get sends every key but one through T. L, the nested S and K classes and most direct
 * properties skip the dictionary: they hold their paired literals inline and test IsEnglish
 * themselves. Nothing is cached, so a change to the language setting alters what every later call
 * returns.
 */
using System.Collections.Generic;

namespace Zalroren.Services
{
    /// <summary>
    /// Only static members: the dictionary below is filled once, when the class is first used, and
    /// afterwards it is only read, through TryGetValue in T.
    /// </summary>
    public static class LocalizationService
    {
        /// <summary>
        /// Maps each key to a pair. The Thai slot holds the non-English text, as the Done and
        /// Failed entries show, and T returns the English slot when IsEnglish is true. The
        /// initializer calls Add for each entry, so a repeated key throws during type
        /// initialization and leaves the whole class unusable. Entries with equal slots, such as
        /// the PdfPrint patterns, return the same value in either language. The assignee pattern
        /// captures, in group who, a name after "@", "pt:" or "phụ trách:" in any case, stopping at
        /// digits, at punctuation or before a following hạn, đến or trước.
        /// </summary>
        private static readonly Dictionary<string, (string Thai, string English)> _strings = new Dictionary<string, (string, string)>
        {
            { aua.ben.it(), (aua.ben.iU(), aua.ben.iu()) },
            { aua.ben.iV(), (aua.ben.iv(), aua.ben.iW()) },
            { aua.ben.iw(), (aua.ben.iX(), aua.ben.ix()) },
            { aua.ben.iY(), (aua.ben.iy(), aua.ben.iZ()) },
            { aua.ben.iz(), (aua.ben.JA(), aua.ben.Ja()) },
            { aua.ben.JB(), (aua.ben.Jb(), aua.ben.JC()) },
            { aua.ben.Jc(), (aua.ben.JD(), aua.ben.Jd()) },
            { aua.ben.JE(), (aua.ben.Je(), aua.ben.JF()) },
            { aua.ben.Jf(), (aua.ben.JG(), aua.ben.Jg()) },
            { aua.ben.JH(), (aua.ben.Jh(), aua.ben.JI()) },
            { aua.ben.Ji(), (aua.ben.JJ(), aua.ben.Jj()) },
            { aua.ben.JK(), (aua.ben.Jk(), aua.ben.JL()) },
            { aua.ben.Jl(), (aua.ben.JM(), aua.ben.Jm()) },
            { aua.ben.JN(), (aua.ben.Jn(), aua.ben.JO()) },
            { aua.ben.Jo(), (aua.ben.JP(), aua.ben.Jp()) },
            { aua.ben.JQ(), (aua.ben.Jq(), aua.ben.JR()) },
            { aua.ben.Jr(), (aua.ben.JS(), aua.ben.Js()) },
            { aua.ben.JT(), (aua.ben.Jt(), aua.ben.JU()) },
            { aua.ben.Ju(), (aua.ben.JV(), aua.ben.Jv()) },
            { aua.ben.JW(), (aua.ben.Jw(), aua.ben.JX()) },
            { aua.ben.Jx(), (aua.ben.JY(), aua.ben.Jy()) },
            { aua.ben.JZ(), (aua.ben.Jz(), aua.ben.jA()) },
            { aua.ben.ja(), (aua.ben.jB(), aua.ben.jb()) },
            { aua.ben.jC(), (aua.ben.jc(), aua.ben.jD()) },
            { aua.ben.jd(), (aua.ben.jE(), aua.ben.je()) },
            { aua.ben.jF(), (aua.ben.jf(), aua.ben.jG()) },
            { aua.ben.jg(), (aua.ben.jH(), aua.ben.jh()) },
            { aua.ben.jI(), (aua.ben.ji(), aua.ben.jJ()) },
            { aua.ben.jj(), (aua.ben.jK(), aua.ben.jk()) },
            { aua.ben.jL(), (aua.ben.jl(), aua.ben.jl()) },
            { aua.ben.jM(), (aua.ben.jm(), aua.ben.jN()) },
            { aua.ben.jn(), (aua.ben.jO(), aua.ben.jo()) },
            { aua.ben.jP(), (aua.ben.jp(), aua.ben.jQ()) },
            { aua.ben.jq(), (aua.ben.jR(), aua.ben.jr()) },
            { aua.ben.jS(), (aua.ben.js(), aua.ben.jT()) },
            { aua.ben.jt(), (aua.ben.jU(), aua.ben.ju()) },
            { aua.ben.jV(), (aua.ben.jv(), aua.ben.jW()) },
            { aua.ben.jw(), (aua.ben.jX(), aua.ben.jx()) },
            { aua.ben.jY(), (aua.ben.jy(), aua.ben.jZ()) },
            { aua.ben.jz(), (aua.ben.KA(), aua.ben.Ka()) },
            { aua.ben.KB(), (aua.ben.Kb(), aua.ben.KC()) },
            { aua.ben.Kc(), (aua.ben.KD(), aua.ben.Kd()) },
            { aua.ben.KE(), (aua.ben.Ke(), aua.ben.KF()) },
            { aua.ben.Kf(), (aua.ben.KG(), aua.ben.Kg()) },
            { aua.ben.KH(), (aua.ben.Kh(), aua.ben.KI()) },
            { aua.ben.Ki(), (aua.ben.KJ(), aua.ben.Kj()) },
            { aua.ben.KK(), (aua.ben.Kk(), aua.ben.KL()) },
            { aua.ben.Kl(), (aua.ben.KM(), aua.ben.Km()) },
            { aua.ben.KN(), (aua.ben.Kn(), aua.ben.KO()) },
            { aua.ben.Ko(), (aua.ben.KP(), aua.ben.Kp()) },
            { aua.ben.KQ(), (aua.ben.Kq(), aua.ben.KR()) },
            { aua.ben.Kr(), (aua.ben.KS(), aua.ben.Ks()) },
            { aua.ben.KT(), (aua.ben.Kt(), aua.ben.KU()) },
            { aua.ben.Ku(), (aua.ben.KV(), aua.ben.Kv()) },
            { aua.ben.KW(), (aua.ben.Kw(), aua.ben.KX()) },
            { aua.ben.Kx(), (aua.ben.KY(), aua.ben.Ky()) },
            { aua.ben.KZ(), (aua.ben.Kz(), aua.ben.kA()) },
            { aua.ben.ka(), (aua.ben.Jy(), aua.ben.Jy()) },
            { aua.ben.kB(), (aua.ben.kb(), aua.ben.kC()) },
            { aua.ben.kc(), (aua.ben.kD(), aua.ben.kd()) },
            { aua.ben.kE(), (aua.ben.ke(), aua.ben.kF()) },
            { aua.ben.kf(), (aua.ben.kG(), aua.ben.kg()) },
            { aua.ben.kH(), (aua.ben.kh(), aua.ben.kI()) },
            { aua.ben.ki(), (aua.ben.kJ(), aua.ben.kj()) },
            { aua.ben.kK(), (aua.ben.kk(), aua.ben.kL()) },
            { aua.ben.kl(), (aua.ben.kM(), aua.ben.km()) },
            { aua.ben.kN(), (aua.ben.kn(), aua.ben.kO()) },
            { aua.ben.ko(), (aua.ben.kP(), aua.ben.kp()) },
            { aua.ben.kQ(), (aua.ben.kq(), aua.ben.kR()) },
            { aua.ben.kr(), (aua.ben.kS(), aua.ben.ks()) },
            { aua.ben.kT(), (aua.ben.kt(), aua.ben.kU()) },
            { aua.ben.ku(), (aua.ben.kV(), aua.ben.kv()) },
            { aua.ben.kW(), (aua.ben.CG(), aua.ben.kw()) },
            { aua.ben.kX(), (aua.ben.bN(), aua.ben.kx()) },
            { aua.ben.kY(), (aua.ben.ky(), aua.ben.kZ()) },
            { aua.ben.kz(), (aua.ben.LA(), aua.ben.La()) },
            { aua.ben.LB(), (aua.ben.Lb(), aua.ben.LC()) },
            { aua.ben.Lc(), (aua.ben.LD(), aua.ben.Ld()) },
            { aua.ben.LE(), (aua.ben.Le(), aua.ben.LF()) },
            { aua.ben.Lf(), (aua.ben.LG(), aua.ben.Lg()) },
            { aua.ben.LH(), (aua.ben.Lh(), aua.ben.LI()) },
            { aua.ben.Li(), (aua.ben.LJ(), aua.ben.Lj()) },
            { aua.ben.LK(), (aua.ben.Lk(), aua.ben.LL()) },
            { aua.ben.Ll(), (aua.ben.LM(), aua.ben.Lm()) },
            { aua.ben.LN(), (aua.ben.Ln(), aua.ben.LO()) },
            { aua.ben.Lo(), (aua.ben.LP(), aua.ben.Lp()) },
            { aua.ben.LQ(), (aua.ben.Lq(), aua.ben.LR()) },
            { aua.ben.Lr(), (aua.ben.LS(), aua.ben.Ls()) },
            { aua.ben.LT(), (aua.ben.Lt(), aua.ben.LU()) },
            { aua.ben.Lu(), (aua.ben.LV(), aua.ben.Lv()) },
            { aua.ben.LW(), (aua.ben.Lw(), aua.ben.LX()) },
            { aua.ben.Lx(), (aua.ben.LY(), aua.ben.Ly()) },
            { aua.ben.LZ(), (aua.ben.Lz(), aua.ben.lA()) },
            { aua.ben.la(), (aua.ben.lB(), aua.ben.lb()) },
            { aua.ben.lC(), (aua.ben.lc(), aua.ben.lD()) },
            { aua.ben.ld(), (aua.ben.lE(), aua.ben.le()) },
            { aua.ben.lF(), (aua.ben.lf(), aua.ben.lG()) },
            { aua.ben.lg(), (aua.ben.lH(), aua.ben.lh()) },
            { aua.ben.lI(), (aua.ben.li(), aua.ben.lJ()) },
            { aua.ben.lj(), (aua.ben.lK(), aua.ben.lk()) },
            { aua.ben.lL(), (aua.ben.ll(), aua.ben.lM()) },
            { aua.ben.lm(), (aua.ben.lN(), aua.ben.ln()) },
            { aua.ben.lO(), (aua.ben.bm(), aua.ben.bm()) },
            { aua.ben.lo(), (aua.ben.lP(), aua.ben.lp()) },
            { aua.ben.lQ(), (aua.ben.bp(), aua.ben.bp()) },
            { aua.ben.lq(), (aua.ben.lR(), aua.ben.lr()) },
            { aua.ben.lS(), (aua.ben.ls(), aua.ben.lT()) },
            { aua.ben.lt(), (aua.ben.lU(), aua.ben.lu()) },
            { aua.ben.lV(), (aua.ben.lv(), aua.ben.lW()) },
            { aua.ben.lw(), (aua.ben.lX(), aua.ben.lx()) },
            { aua.ben.lY(), (aua.ben.ly(), aua.ben.lZ()) },
            { aua.ben.lz(), (aua.ben.MA(), aua.ben.Ma()) },
            { aua.ben.MB(), (aua.ben.Mb(), aua.ben.MC()) },
            { aua.ben.Mc(), (aua.ben.MD(), aua.ben.Md()) },
            { aua.ben.ME(), (aua.ben.Me(), aua.ben.MF()) },
            { aua.ben.Mf(), (aua.ben.MG(), aua.ben.Mg()) },
            { aua.ben.MH(), (aua.ben.Mh(), aua.ben.MI()) },
            { aua.ben.Mi(), (aua.ben.MJ(), aua.ben.Mj()) },
            { aua.ben.MK(), (aua.ben.Mk(), aua.ben.ML()) },
            { aua.ben.Ml(), (aua.ben.MM(), aua.ben.Mm()) },
            { aua.ben.MN(), (aua.ben.Mn(), aua.ben.MO()) },
            { aua.ben.Mo(), (aua.ben.KM(), aua.ben.Km()) },
            { aua.ben.MP(), (aua.ben.Mp(), aua.ben.MQ()) },
            { aua.ben.Mq(), (aua.ben.MR(), aua.ben.Mr()) },
            { aua.ben.MS(), (aua.ben.Ms(), aua.ben.MT()) },
            { aua.ben.Mt(), (aua.ben.MU(), aua.ben.Mu()) },
            { aua.ben.MV(), (aua.ben.Mv(), aua.ben.MW()) },
            { aua.ben.Mw(), (aua.ben.LY(), aua.ben.MX()) },
            { aua.ben.Mx(), (aua.ben.MY(), aua.ben.My()) },
            { aua.ben.MZ(), (aua.ben.Mz(), aua.ben.mA()) },
            { aua.ben.ma(), (aua.ben.mB(), aua.ben.mb()) },
            { aua.ben.mC(), (aua.ben.mc(), aua.ben.mD()) },
            { aua.ben.md(), (aua.ben.mE(), aua.ben.me()) },
            { aua.ben.mF(), (aua.ben.mf(), aua.ben.mG()) },
            { aua.ben.mg(), (aua.ben.mH(), aua.ben.mh()) },
            { aua.ben.mI(), (aua.ben.mi(), aua.ben.KR()) },
            { aua.ben.mJ(), (aua.ben.mj(), aua.ben.mK()) },
            { aua.ben.mk(), (aua.ben.mL(), aua.ben.ml()) },
            { aua.ben.mM(), (aua.ben.mm(), aua.ben.mN()) },
            { aua.ben.mn(), (aua.ben.mO(), aua.ben.mo()) },
            { aua.ben.mP(), (aua.ben.bm(), aua.ben.bm()) },
            { aua.ben.mp(), (aua.ben.bs(), aua.ben.mQ()) },
            { aua.ben.mq(), (aua.ben.bT(), aua.ben.mR()) },
            { aua.ben.mr(), (aua.ben.bU(), aua.ben.bt()) },
            { aua.ben.mS(), (aua.ben.bV(), aua.ben.bu()) },
            { aua.ben.ms(), (aua.ben.mT(), aua.ben.mt()) },
            { aua.ben.mU(), (aua.ben.bX(), aua.ben.mu()) },
            { aua.ben.mV(), (aua.ben.bX(), aua.ben.mu()) },
            { aua.ben.mv(), (aua.ben.mW(), aua.ben.mw()) },
            { aua.ben.mX(), (aua.ben.bZ(), aua.ben.by()) },
            { aua.ben.mx(), (aua.ben.bz(), aua.ben.mY()) },
            { aua.ben.my(), (aua.ben.Ca(), aua.ben.mZ()) },
            { aua.ben.mz(), (aua.ben.Cb(), aua.ben.CB()) },
            { aua.ben.NA(), (aua.ben.Cc(), aua.ben.CC()) },
            { aua.ben.Na(), (aua.ben.Cd(), aua.ben.CD()) },
            { aua.ben.NB(), (aua.ben.Ce(), aua.ben.Nb()) },
            { aua.ben.NC(), (aua.ben.CF(), aua.ben.N()) },
            { aua.ben.Nc(), (aua.ben.ND(), aua.ben.Nd()) },
            { aua.ben.NE(), (aua.ben.Ne(), aua.ben.NF()) },
            { aua.ben.Nf(), (aua.ben.NG(), aua.ben.Ng()) },
            { aua.ben.NH(), (aua.ben.Nh(), aua.ben.NI()) },
            { aua.ben.Ni(), (aua.ben.NJ(), aua.ben.Nj()) },
            { aua.ben.NK(), (aua.ben.Nk(), aua.ben.NL()) },
            { aua.ben.Nl(), (aua.ben.NM(), aua.ben.Nm()) },
            { aua.ben.NN(), (aua.ben.Nn(), aua.ben.NO()) },
            { aua.ben.No(), (aua.ben.NP(), aua.ben.Np()) },
            { aua.ben.NQ(), (aua.ben.Nq(), aua.ben.NR()) },
            { aua.ben.Nr(), (aua.ben.NS(), aua.ben.Ns()) },
            { aua.ben.NT(), (aua.ben.Nt(), aua.ben.NU()) },
            { aua.ben.Nu(), (aua.ben.NV(), aua.ben.Nv()) },
            { aua.ben.NW(), (aua.ben.Nw(), aua.ben.NX()) },
            { aua.ben.Nx(), (aua.ben.NY(), aua.ben.Ny()) },
            { aua.ben.NZ(), (aua.ben.Nz(), aua.ben.nA()) },
            { aua.ben.na(), (aua.ben.nB(), aua.ben.nb()) },
            { aua.ben.nC(), (aua.ben.nc(), aua.ben.nD()) },
            { aua.ben.nd(), (aua.ben.nE(), aua.ben.ne()) },
            { aua.ben.nF(), (aua.ben.nf(), aua.ben.nG()) },
            { aua.ben.ng(), (aua.ben.nH(), aua.ben.nh()) },
            { aua.ben.nI(), (aua.ben.ni(), aua.ben.nJ()) },
            { aua.ben.nj(), (aua.ben.nK(), aua.ben.nk()) },
            { aua.ben.nL(), (aua.ben.nl(), aua.ben.nM()) },
            { aua.ben.nm(), (aua.ben.nN(), aua.ben.nn()) },
            { aua.ben.nO(), (aua.ben.no(), aua.ben.nP()) },
            { aua.ben.np(), (aua.ben.nQ(), aua.ben.nq()) },
            { aua.ben.nR(), (aua.ben.nr(), aua.ben.nS()) },
            { aua.ben.ns(), (aua.ben.nT(), aua.ben.nt()) },
            { aua.ben.nU(), (aua.ben.nu(), aua.ben.nV()) },
            { aua.ben.nv(), (aua.ben.nW(), aua.ben.nw()) },
            { aua.ben.nX(), (aua.ben.nx(), aua.ben.nY()) },
            { aua.ben.ny(), (aua.ben.nZ(), aua.ben.nz()) },
            { aua.ben.OA(), (aua.ben.Oa(), aua.ben.OB()) },
            { aua.ben.Ob(), (aua.ben.OC(), aua.ben.Oc()) },
            { aua.ben.OD(), (aua.ben.Od(), aua.ben.OE()) },
            { aua.ben.Oe(), (aua.ben.OF(), aua.ben.Of()) },
            { aua.ben.OG(), (aua.ben.Og(), aua.ben.OH()) },
            { aua.ben.Oh(), (aua.ben.OI(), aua.ben.Oi()) },
            { aua.ben.OJ(), (aua.ben.Oj(), aua.ben.OK()) },
            // keys of the main window's texts (MainForm pieces call T with these keys)
            { "完了しました", ("Xong", "Done") },
            { "失敗しました", ("Thất bại", "Failed") },
            { "新規プロジェクト", ("Dự án mới", "New Project") },
            { "未保存の変更があります。破棄して続行しますか？", ("Có thay đổi chưa lưu. Bỏ các thay đổi và tiếp tục?", "There are unsaved changes. Discard and continue?") },
            { "未保存の変更", ("Thay đổi chưa lưu", "Unsaved Changes") },
            { "終了する前に保存しますか？", ("Lưu dự án trước khi đóng?", "Save before closing?") },
            { "最大9つまで指定できます。", ("Chỉ chọn được tối đa 9 nút.", "Maximum 9 items allowed.") },
            { "申请码已复制。", ("Đã sao chép mã máy.", "The machine code was copied.") },
            { "请先粘贴批准码。", ("Hãy dán mã kích hoạt trước.", "Paste the activation code first.") },
            { "قاعدة البيانات", ("Cài đặt", "Settings") },
            { "إعدادات البرنامج", ("Cài đặt chương trình", "Program settings") },
            { "المظهر والتصميم", ("Giao diện", "Theme") },
            { "مشرق", ("Sáng", "Light") },
            { "داكن", ("Tối", "Dark") },
            { "دافئ", ("Ấm", "Warm") },
            { "خلفية لوحة المشروع", ("Nền bản vẽ", "Plan background") },
            { "لغة الواجهة", ("Ngôn ngữ giao diện", "Interface language") },
            { "نصوص الـ Callout", ("Chú thích công việc", "Task callouts") },
            { "عدد النشاطات في الـ Callout:", ("Số việc mỗi chú thích:", "Tasks per callout:") },
            { "البريد الإلكتروني للفرع", ("E-mail chi nhánh", "Branch e-mail") },
            { "إرسال إيميل", ("Gửi e-mail", "Send e-mail") },
            { "تغيير الإيميل", ("Đổi e-mail", "Change e-mail") },
            { "نسخ وصناديق إلكترونية", ("Sao lưu dữ liệu", "Backup") },
            { "إرسال ب直接", ("Tạo bản sao lưu", "Create a backup") },
            { "إرسال بdirectly", ("Tạo bản sao lưu", "Create a backup") },
            { "إرسال بإذن", ("Mở bản sao lưu...", "Open a backup...") },
            { "حفظ", ("Lưu", "Save") },
            { "إلغاء", ("Hủy", "Cancel") },
            { "توجد تغييرات غير محفوظة. هل تريد إغلاق النافذة وفقدانها؟", ("Có thay đổi chưa lưu. Đóng cửa sổ và bỏ các thay đổi?", "There are unsaved changes. Close and discard them?") },
            { "تغييرات غير محفوظة", ("Thay đổi chưa lưu", "Unsaved changes") },
            { "PdfPrint_MinuteCover", ("DANH SÁCH HẠNG MỤC TỒN ĐỌNG", "PUNCH LIST") },
            { "PdfPrint_ProjectPrefix", ("Dự án: ", "Project: ") },
            { "PdfPrint_FloorPrefix", ("Mặt bằng: ", "Sheet: ") },
            { "PdfPrint_ProjectManagerPrefix", ("Đơn vị thi công: ", "Contractor: ") },
            { "PdfPrint_ContractorDevelopment", ("(chưa nhập)", "(not entered)") },
            { "PdfPrint_TasksAndFixesPrefix", ("Số hạng mục cần khắc phục: ", "Items to fix: ") },
            { "PdfPrint_PinsNoted", (" hạng mục", " items") },
            { "PdfPrint_DatePrefix", ("Ngày lập: ", "Date: ") },
            { "PdfPrint_DateFormat", ("dd/MM/yyyy", "dd/MM/yyyy") },
            { "PdfPrint_GeneratedByPrefix", ("Trang: ", "Page: ") },
            { "PdfPrint_ZonedIssuesReport", ("BẢNG THEO DÕI HẠNG MỤC KHẮC PHỤC", "PUNCH LIST ITEMS") },
            { "PdfPrint_HeaderCode", ("Mã", "No.") },
            { "PdfPrint_HeaderItemName", ("Hạng mục", "Item") },
            { "PdfPrint_HeaderCircumstance", ("Vị trí", "Location") },
            { "PdfPrint_HeaderDeadline", ("Thời hạn", "Deadline") },
            { "PdfPrint_HeaderBeforeState", ("Ảnh trước", "Before") },
            { "PdfPrint_HeaderAfterState", ("Ảnh sau", "After") },
            { "PdfPrint_HeaderReviewRemarks", ("Nhận xét", "Remarks") },
            { "PdfPrint_DueDatePrefix", ("Hạn: ", "Due: ") },
            { "PdfPrint_NoBeforePhoto", ("Chưa có ảnh trước", "No before photo") },
            { "PdfPrint_NoAfterPhoto", ("Chưa có ảnh sau", "No after photo") },
            { "PdfPrint_SigContractorRoleTitle", ("ĐẠI DIỆN NHÀ THẦU", "CONTRACTOR") },
            { "PdfPrint_SigContractorRoleSub", ("(Ký, ghi rõ họ tên)", "(Signature and full name)") },
            { "PdfPrint_SigClientRoleTitle", ("ĐẠI DIỆN CHỦ ĐẦU TƯ", "CLIENT") },
            { "PdfPrint_SigPmInspectorRoleTitle", ("TƯ VẤN GIÁM SÁT", "SUPERVISION CONSULTANT") },
            { "PdfPrint_StatusPrefixActive", ("Đang thi công", "Đang thi công") },
            { "PdfPrint_StatusPrefixDone", ("Đã hoàn thành", "Đã hoàn thành") },
            { "PdfPrint_StatusPrefixNotDone", ("Chưa hoàn thành", "Chưa hoàn thành") },
            { "PdfPrint_StatusPrefixInProgress", ("Đang thực hiện", "Đang thực hiện") },
            { "PdfPrint_StatusPrefixEnded_EN", ("Ended", "Ended") },
            { "PdfPrint_StatusPrefixEnded_RO", ("Încheiat", "Încheiat") },
            { "PdfPrint_StatusPrefixFinished_EN", ("Finished", "Finished") },
            { "PdfPrint_StatusPrefixFinished_RO", ("Finalizat", "Finalizat") },
            { "PdfPrint_StatusPrefixActive_EN", ("Active", "Active") },
            { "PdfPrint_StatusPrefixActive_RO", ("Activ", "Activ") },
            { "PdfPrint_StatusPrefixInProgress_EN", ("In progress", "In progress") },
            { "PdfPrint_AssigneePattern", ("(?:@|(?i:phụ trách|pt)\\s*:\\s*)(?<who>[^\\s@,;:()\\[\\]\\d]+(?:\\s+(?!(?i:hạn|đến|trước)\\b)[^\\s@,;:()\\[\\]\\d]+)*)", "(?:@|(?i:phụ trách|pt)\\s*:\\s*)(?<who>[^\\s@,;:()\\[\\]\\d]+(?:\\s+(?!(?i:hạn|đến|trước)\\b)[^\\s@,;:()\\[\\]\\d]+)*)") },
            { "PdfPrint_AssigneeGroup", ("who", "who") },
            { "PdfPrint_DeadlinePattern", ("(?<!\\d)(?<day>\\d{1,2})[/.-](?<month>\\d{1,2})(?:[/.-](?<year>\\d{2,4}))?(?!\\d)", "(?<!\\d)(?<day>\\d{1,2})[/.-](?<month>\\d{1,2})(?:[/.-](?<year>\\d{2,4}))?(?!\\d)") },
            { "PdfPrint_DayGroup", ("day", "day") },
            { "PdfPrint_MonthGroup", ("month", "month") },
            { "PdfPrint_YearGroup", ("year", "year") },
            { "PdfPrint_DayMonthFormat", ("00", "00") },
            { "PdfPrint_DateSeparator", ("/", "/") },
            { "PdfPrint_SaveMeetingMinutesTitle", ("Lưu biên bản họp", "Save Full Meeting Minutes") },
            { "PdfPrint_DefaultFileNameSuffix", ("_BienBanHop.pdf", "_MeetingMinutes.pdf") },
            { "PdfPrint_FileLockedOverwriteError", ("Không thể ghi đè tệp PDF, tệp có thể đang mở trong chương trình khác. ", "Cannot overwrite the PDF, the file may be open in another program. ") },
            { "PdfPrint_ErrorPrinting", ("Lỗi khi in PDF: ", "Error while printing the PDF: ") },
            { "Pdf_Filter", ("Tệp PDF (*.pdf)|*.pdf", "PDF files (*.pdf)|*.pdf") },
            { "Pdf_CouldntOverwrite", ("Không thể ghi đè tệp PDF, tệp có thể đang mở trong chương trình khác. ", "Cannot overwrite the PDF, the file may be open in another program. ") },
            { "Pdf_DocumentError", ("Lỗi tài liệu", "Document error") },
            { "Pdf_PrinterName", ("Microsoft Print to PDF", "Microsoft Print to PDF") },
            { "Pdf_PaperSizeName", ("A4", "A4") },
        };

        /// <summary>
        /// Looks up key and returns the slot for the current language. A missing key yields
        /// fallback when that is non-null, else the key unchanged. For example, with English active
        /// T("PdfPrint_HeaderCode") gives "No.", otherwise "Mã", and T("NoSuchKey", "Hi") gives
        /// "Hi". Some results are format strings rather than display text. T("PdfPrint_DateFormat")
        /// gives "dd/MM/yyyy" in both languages, a .NET custom pattern for a two-digit day, a
        /// two-digit month and a four-digit year. T("PdfPrint_DayMonthFormat") gives "00", which
        /// pads 5 to "05".
        /// </summary>
        public static string T(string key, string fallback = null)
        {
            // The lookup uses the default string comparer, which is ordinal and case-sensitive, so
            // "pdf_filter" misses the "Pdf_Filter" entry. A null key makes TryGetValue throw
            // ArgumentNullException. The PdfPrint_DeadlinePattern value takes one or two digits
            // each for day and month, separated by /, . or -, plus an optional year of two to four
            // digits. It refuses a match touching further digits, so "5.7" gives day 5 and month
            // 7, while a run of digits longer than these limits is not matched.
            if (_strings.TryGetValue(key, out var localized))
            {
                // IsEnglish is read on every call rather than once, so a language change in
                // AppSettings takes effect on the very next lookup. Callers that stored an earlier
                // result keep the old text.
                return IsEnglish ? localized.English : localized.Thai;
            }
            // Only null triggers the key fallback. A non-null fallback is returned as it is,
            // because ?? tests for null alone.
            return fallback ?? key; // Fallback to key if no translation found
        }

        /// <summary>
        /// Compares the stored code with the LangEn code and ignores case, so any casing of that
        /// code counts as English. Every other value selects the non-English slot everywhere in
        /// this class, whether it is LangJa's "vi", an unknown code or a typo. AppSettings.Language
        /// must not be null, because Equals is called on it as an instance method.
        /// </summary>
        public static bool IsEnglish => AppSettings.Language.Equals(aua.ben.Bv(), System.StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A fixed Vietnamese word. Unlike the properties near it, it does not consult IsEnglish,
        /// so it reads the same in both languages.
        /// </summary>
        public static string LowText => "Thấp";
        /// <summary>
        /// A six-digit RRGGBB hex string with a leading # and no alpha part. DefaultPinHexColor
        /// returns this same value.
        /// </summary>
        public static string DefaultPinColor => "#0078D4";

        /// <summary>
        /// Read from aua.ben on each access and independent of the interface language.
        /// </summary>
        public static string AppName => aua.ben.g();
        /// <summary>
        /// PrimaryFontName, Fonts.TitleFamily and K.UiFontFamily all read the same aua.ben.PV()
        /// value, so they always name the same font.
        /// </summary>
        public static string PrimaryFontName => aua.ben.PV();
        public static string DefaultPinHexColor => DefaultPinColor;

        // Language codes stored in AppSettings.Language; "LangJa" is the non-English (Vietnamese) code.
        public static string LangEn => aua.ben.Bv();
        /// <summary>
        /// A plain literal, unlike LangEn. IsEnglish never compares against it, so any stored value
        /// other than the English code behaves exactly like this one.
        /// </summary>
        public static string LangJa => "vi";

        // Grid column names (must match the Names created in ZoneTabControl.InitializeControls)
        public static string ColumnTitle => aua.ben.O();
        /// <summary>
        /// These names ignore the interface language. Several of their aua.ben calls (bt, bu, by,
        /// CB, CC, CD and N) also supply English slots in the dictionary above, so a column name
        /// and the English text of that entry come from one source and change together.
        /// </summary>
        public static string ColumnWBS => aua.ben.v();
        public static string ColumnWorkType => aua.ben.o();
        public static string ColumnAssignee => aua.ben.bt();
        public static string ColumnStatus => aua.ben.bu();
        public static string ColumnStartDate => aua.ben.bv();
        public static string ColumnDuration => aua.ben.bw();
        public static string ColumnEndDate => aua.ben.bx();
        public static string ColumnPredecessor => aua.ben.by();
        public static string ColumnPlannedQty => aua.ben.m();
        public static string ColumnActualQty => aua.ben.CA();
        public static string ColumnWorkforce => aua.ben.CB();
        public static string ColumnMethod => aua.ben.CC();
        public static string ColumnMaterial => aua.ben.CD();
        public static string ColumnDesignSpec => aua.ben.CE();
        public static string ColumnSupervisor => aua.ben.N();
        public static string ColumnPhotos => aua.ben.VA();
        public static string ColumnDocs => aua.ben.Cf();
        public static string ColumnCheckin => aua.ben.aRj();
        public static string ColumnQC => aua.ben.Cg();
        // Columns the task grid does not create
        public static string ColumnCode => "Code";
        public static string ColumnDocType => "DocType";

        // Grid cell symbols ("#" must match the predecessor combo items "#n  Title")
        public const string EmptyValue = "—";
        public const string NumberSign = "#";
        /// <summary>
        /// The camera emoji lies outside the Basic Multilingual Plane, so in a .NET string it is a
        /// surrogate pair with Length 2, not 1.
        /// </summary>
        public const string PhotoSymbol = "📷";
        public const string ArrowRight = "→";
        public const string PlanSlash = "/";

        /// <summary>
        /// These properties, like the ones below, choose between two inline literals on each read
        /// instead of going through the dictionary, so they have no key and no fallback.
        /// </summary>
        public static string RootWBS => IsEnglish ? "(Root)" : "(Gốc)";
        public static string NotSignedIn => IsEnglish ? "Not signed" : "Chưa ký";
        // Compared against task titles to skip default names in the PDF
        public static string UntitledTask => IsEnglish ? "New Task" : "Công việc mới";

        /// <summary>
        /// Message box captions. Each read recomputes them, so a caption taken before a language
        /// change keeps its old text.
        /// </summary>
        public static string TitleWarning => IsEnglish ? "Warning" : "Cảnh báo";
        public static string TitleInfo => IsEnglish ? "Information" : "Thông báo";
        public static string Hint => IsEnglish ? "Hint" : "Gợi ý";

        public static string New => IsEnglish ? "New" : "Mới";
        public static string NewSheetName => IsEnglish ? "New Sheet" : "Bản vẽ mới";
        /// <summary>
        /// File dialog filters in "description|pattern" form. ImageFilter lists four patterns in
        /// one entry, separated by semicolons.
        /// </summary>
        public static string ProjectFilter => IsEnglish ? "Zalroren Project (*.pnp)|*.pnp" : "Dự án Zalroren (*.pnp)|*.pnp";
        public static string ImageFilter => IsEnglish ? "Image Files|*.jpg;*.jpeg;*.png;*.bmp" : "Tệp ảnh|*.jpg;*.jpeg;*.png;*.bmp";
        public static string LoadProjectFailed => IsEnglish ? "Could not open the project." : "Không thể mở dự án.";
        public static string FileNotFoundOrDeleted => IsEnglish ? "The file was not found or has been deleted." : "Không tìm thấy tệp hoặc tệp đã bị xóa.";
        public static string NoRecentFiles => IsEnglish ? "(No recent files)" : "(Không có tệp gần đây)";
        public static string SaveFileSavedTitle => IsEnglish ? "Saved" : "Đã lưu";
        public static string SaveFileSuccessDescription => IsEnglish ? "The project was saved successfully." : "Dự án đã được lưu thành công.";
        public static string LockZoom => IsEnglish ? "Lock Zoom" : "Khóa thu phóng";
        public static string UnlockZoom => IsEnglish ? "Unlock Zoom" : "Mở khóa thu phóng";
        public static string Avatar => IsEnglish ? "Cover" : "Ảnh đại diện";
        /// <summary>
        /// Ends with a space, so appending a number gives, for example, "Plan 3" or "Bản vẽ 3".
        /// </summary>
        public static string PlanLabel => IsEnglish ? "Plan " : "Bản vẽ ";
        public static string AddIndependentDrawingImage => IsEnglish ? "Add Independent Drawing Image" : "Thêm ảnh bản vẽ độc lập";
        public static string PasteSuccess => IsEnglish ? "Image pasted successfully." : "Đã dán ảnh thành công.";

        // Drawing-grid buttons in FloorPlanControl
        public static string L(string key)
        {
            // Matches only these three exact, case-sensitive keys and never consults the
            // dictionary. L("grid_ok") gives "OK" or "Đồng ý", while L("Grid_OK") or any other key
            // comes back unchanged, just as T returns a missing key.
            switch (key)
            {
                case "grid_ok": return IsEnglish ? "OK" : "Đồng ý";
                case "grid_discard": return IsEnglish ? "Discard" : "Hủy bỏ";
                case "grid_close_shape": return IsEnglish ? "Close Shape" : "Khép kín hình";
                default: return key;
            }
        }

        // "TextPlaceholder" is the suffix after the callout font scale (e.g. "1.0×")
        public static string Get(string key)
        {
            // Checked before T, so this key always gives "×" in both languages, even if the
            // dictionary held an entry for it. Other keys reach T with no fallback and so return
            // themselves when they are missing.
            if (key == "TextPlaceholder") return "×";
            return T(key);
        }

        public static class Fonts
        {
            /// <summary>
            /// Returns the same aua.ben.PV() value as PrimaryFontName and K.UiFontFamily.
            /// </summary>
            public static string TitleFamily => aua.ben.PV();
        }

        public static class K
        {
            /// <summary>
            /// Also the PV() font name. MsgNoProjectOpen below switches language by itself, while
            /// the two constants after it are fixed strings and leave the choice to the caller.
            /// </summary>
            public static string UiFontFamily => aua.ben.PV();
            public static string MsgNoProjectOpen => IsEnglish ? "No project is open." : "Chưa mở dự án nào.";
            // Caller picks the language; the "Zh" one is the Vietnamese text
            public const string MsgKeyplanEmptyDoubleClickEn = "No key plan yet. Double-click to choose a plan image.";
            public const string MsgKeyplanEmptyDoubleClickZh = "Chưa có sơ đồ vị trí. Nhấp đúp để chọn ảnh bản vẽ.";
        }

        // Pin context menu, used as T(S.English, S.German): the English-named member is the
        // dictionary key, the German-named member is the fallback used when the key is missing.
        public static class S
        {
            /// <summary>
            /// The dictionary key is the string value, not the member name: UpLabel looks up
            /// "MoveUp", DownLabel "MoveDown" and Delete "DeleteItem". Renaming a member keeps the
            /// lookup working, but editing a value changes which entry is found.
            /// </summary>
            public const string ShowLabel = "ShowLabel";
            public const string HideLabel = "HideLabel";
            public const string UpLabel = "MoveUp";
            public const string DownLabel = "MoveDown";
            public const string Bold = "Bold";
            public const string Italic = "Italic";
            public const string Underline = "Underline";
            public const string ChangeColor = "ChangeColor";
            public const string Delete = "DeleteItem";

            /// <summary>
            /// Each fallback tests IsEnglish itself, so the menu text matches the current language
            /// even when the dictionary has no entry for the key. They pair with the constants
            /// above in the same order: EinblendenLabel with ShowLabel, HochLabel with UpLabel,
            /// Loeschen with Delete.
            /// </summary>
            public static string EinblendenLabel => IsEnglish ? "Show Label" : "Hiện nhãn";
            public static string AusblendenLabel => IsEnglish ? "Hide Label" : "Ẩn nhãn";
            public static string HochLabel => IsEnglish ? "Move Up" : "Lên trên";
            public static string RunterLabel => IsEnglish ? "Move Down" : "Xuống dưới";
            public static string Fett => IsEnglish ? "Bold" : "In đậm";
            public static string Kursiv => IsEnglish ? "Italic" : "In nghiêng";
            public static string Unterstrichen => IsEnglish ? "Underline" : "Gạch chân";
            public static string FarbeAendern => IsEnglish ? "Change Color..." : "Đổi màu...";
            public static string Loeschen => IsEnglish ? "Delete" : "Xóa";
        }
    }
}
