/*
 * Builds a fixed list of checklist templates once and hands it out for reading. The static
 * constructor fills the Templates list by calling the two Add methods, base first and finish
 * second. After that, AllTemplates returns the whole list and GetByCategory filters it by a
 * case-insensitive match on Category. Each template pairs a category, work-type code, name and
 * standard with an ordered item list, in which a header item opens a section and the plain items
 * after it are that section's checks. Nothing in this class adds to or removes from the list after
 * the constructor, so the 17 templates keep the same order on every call.
 */
using System.Collections.Generic;

namespace Zalroren.Services
{
    /// <summary>
    /// Static class, so it is never instantiated. Every member works on the one Templates list, and
    /// the first use of AllTemplates or GetByCategory runs the static constructor before the
    /// member's own code. Every text value in the catalog comes from a call on aua.ben, so each
    /// template holds whatever those calls return while the type is being initialized.
    /// </summary>
    public static class InspectionChecklistCatalog
    {
        /// <summary>
        /// Holds the templates in the order they were added: the eight from the base method, then
        /// the nine from the finish method. The field initializer runs before the static
        /// constructor body, which is why the Add methods can call Templates.Add with no null
        /// check. The readonly modifier fixes only the reference; the list itself is filled in
        /// place during type initialization.
        /// </summary>
        private static readonly List<ChecklistWorkTypeTemplate> Templates = new List<ChecklistWorkTypeTemplate>();

        /// <summary>
        /// Runs at most once, before the first access to any static member, and the runtime makes
        /// concurrent first callers wait until it finishes, so none of them sees a half-filled
        /// list. If any aua.ben call throws here, the exception surfaces as a
        /// TypeInitializationException. Every later use of the class then fails the same way,
        /// because the constructor is not run again.
        /// </summary>
        static InspectionChecklistCatalog()
        {
            // Base templates go in first, so they take indexes 0 through 7 of AllTemplates.
            // Swapping these two calls would shift every index a caller relies on and would change
            // the order in which GetByCategory yields its matches.
            AddJapaneseBaseArchitectureTemplates();
            // The finish templates follow at indexes 8 through 16, bringing the total to 17
            // entries.
            AddJapaneseFinishArchitectureTemplates();
        }

        /// <summary>
        /// Returns the Templates list itself, typed as IReadOnlyList, with no copy made, so reading
        /// it costs nothing and Count is 17 once initialization is done. The interface exposes no
        /// Add or Remove. The object behind it is still the private List field, and callers share
        /// that one instance.
        /// </summary>
        public static IReadOnlyList<ChecklistWorkTypeTemplate> AllTemplates => Templates;

        /// <summary>
        /// Yields the templates whose Category equals the argument under ordinal, case-insensitive
        /// comparison, in list order. Because this is an iterator, nothing runs until the result is
        /// enumerated, and each new enumeration scans all 17 entries again. A category that matches
        /// nothing gives an empty sequence, not null and not an exception. Passing null matches
        /// only templates whose Category is null, since string.Equals treats two nulls as equal and
        /// a null against a string as unequal.
        /// </summary>
        public static IEnumerable<ChecklistWorkTypeTemplate> GetByCategory(string category)
        {
            // Linear scan over the whole list. Matches therefore come out in insertion order: any
            // base template that matches appears before any finish template that matches. Changing
            // Templates during the scan would make the List enumerator throw, but nothing in this
            // class changes the list after the static constructor.
            foreach (var item in Templates)
            {
                // OrdinalIgnoreCase compares character codes after case mapping, without culture
                // rules. For example, "A" and "a" match, but two strings that differ in any other
                // way, including extra spaces, do not. The stored Category is passed first, but
                // string.Equals is symmetric, so the order of the two arguments does not change
                // the result.
                if (string.Equals(item.Category, category, System.StringComparison.OrdinalIgnoreCase))
                {
                    // Each match goes to the caller as soon as it is found. A caller that stops
                    // early, for example with First, leaves the rest of the list unscanned.
                    yield return item;
                }
            }
        }

        private static void AddJapaneseBaseArchitectureTemplates()
        {
            // First base template. Its Standard comes from aua.ben.dd(), which no other template
            // uses. Its 12 items form three sections: dE with 2 checks, dI with 4 and @do with 3,
            // giving 3 headers and 9 checks. Code that counts only non-header items gets 9 here,
            // not 12. Every header in the catalog, here and below, takes Tolerance from
            // aua.ben.BG(), and no check item uses that call.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.dC(),
                WorkTypeCode = aua.ben.dc(),
                WorkTypeName = aua.ben.dD(),
                Standard = aua.ben.dd(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.de(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.df(), Tolerance = aua.ben.dG() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.dH(), Tolerance = aua.ben.dh() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.di(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.dj(), Tolerance = aua.ben.dK() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.dL(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dl(), Title = aua.ben.dM(), Tolerance = aua.ben.dm() },
                    new ChecklistItemTemplate { Code = aua.ben.dN(), Title = aua.ben.dn(), Tolerance = aua.ben.dO() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.dP(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.dQ(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.dR(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dr(), Title = aua.ben.dS(), Tolerance = aua.ben.dB() },
                }
            });

            // Shares its Category call with the first template but takes Standard from
            // aua.ben.dt(), as do the next four. It has no header: all 12 items are checks. It
            // uses dE, dI, @do, dW and dX, which are header codes elsewhere, as ordinary item
            // codes. So the code alone does not show whether an item is a header; only IsHeader
            // does. aua.ben.dY() supplies the tolerance for five items in a row, dX through EB,
            // and dV covers dI and @do.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.dC(),
                WorkTypeCode = aua.ben.ds(),
                WorkTypeName = aua.ben.dT(),
                Standard = aua.ben.dt(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.dU(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.du(), Tolerance = aua.ben.dV() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.dv(), Tolerance = aua.ben.dV() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.dw(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dX(), Title = aua.ben.dx(), Tolerance = aua.ben.dY() },
                    new ChecklistItemTemplate { Code = aua.ben.dy(), Title = aua.ben.dZ(), Tolerance = aua.ben.dY() },
                    new ChecklistItemTemplate { Code = aua.ben.dz(), Title = aua.ben.EA(), Tolerance = aua.ben.dY() },
                    new ChecklistItemTemplate { Code = aua.ben.bB(), Title = aua.ben.Ea(), Tolerance = aua.ben.dY() },
                    new ChecklistItemTemplate { Code = aua.ben.EB(), Title = aua.ben.Eb(), Tolerance = aua.ben.dY() },
                    new ChecklistItemTemplate { Code = aua.ben.EC(), Title = aua.ben.Ec(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.ED(), Title = aua.ben.Ed(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.EE(), Title = aua.ben.Ee(), Tolerance = aua.ben.dB() },
                }
            });

            // 15 items in four sections: dE with 2 checks, dI with 5, @do with 3 and dW with 1, so
            // 4 headers and 11 checks. The dE header reuses the title call aua.ben.de() from the
            // first template. Its first check, dF with title EG and tolerance dG, appears again in
            // the fifth template. dJ and dk share Tolerance aua.ben.EI(), which no other template
            // uses.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.dC(),
                WorkTypeCode = aua.ben.EF(),
                WorkTypeName = aua.ben.Ef(),
                Standard = aua.ben.dt(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.de(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.EG(), Tolerance = aua.ben.dG() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.Eg(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.EH(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.Eh(), Tolerance = aua.ben.EI() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.Ei(), Tolerance = aua.ben.EI() },
                    new ChecklistItemTemplate { Code = aua.ben.dl(), Title = aua.ben.EJ(), Tolerance = aua.ben.Ej() },
                    new ChecklistItemTemplate { Code = aua.ben.dN(), Title = aua.ben.EK(), Tolerance = aua.ben.Ek() },
                    new ChecklistItemTemplate { Code = aua.ben.EL(), Title = aua.ben.El(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.EM(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.Em(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.EN(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dr(), Title = aua.ben.En(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.EO(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Eo(), Title = aua.ben.EP(), Tolerance = aua.ben.dB() },
                }
            });

            // The smallest template: two check items and no header. Any layout that expects every
            // item list to open with a header has to handle this one. Its first item, title
            // aua.ben.Eq() with tolerance aua.ben.ER(), appears again as a check inside the next
            // two templates, under code dg in the fifth and dF in the sixth.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.dC(),
                WorkTypeCode = aua.ben.Ep(),
                WorkTypeName = aua.ben.EQ(),
                Standard = aua.ben.dt(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.Eq(), Tolerance = aua.ben.ER() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.Er(), Tolerance = aua.ben.ES() },
                }
            });

            // 19 items: the dE section with 2 checks, dI with 12 and @do with 2, giving 3 headers
            // and 16 checks. With twelve checks, the dI section is the longest run under a single
            // header among the base templates. Seven of those twelve take Tolerance from
            // aua.ben.Eu(), the same call the first finish template uses for its eI check.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.dC(),
                WorkTypeCode = aua.ben.Es(),
                WorkTypeName = aua.ben.ET(),
                Standard = aua.ben.dt(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.de(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.EG(), Tolerance = aua.ben.dG() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.Eq(), Tolerance = aua.ben.ER() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.Et(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.EU(), Tolerance = aua.ben.Eu() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.EV(), Tolerance = aua.ben.Eu() },
                    new ChecklistItemTemplate { Code = aua.ben.dl(), Title = aua.ben.Ev(), Tolerance = aua.ben.Eu() },
                    new ChecklistItemTemplate { Code = aua.ben.dN(), Title = aua.ben.EW(), Tolerance = aua.ben.Ew() },
                    new ChecklistItemTemplate { Code = aua.ben.EL(), Title = aua.ben.EX(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ex(), Title = aua.ben.EY(), Tolerance = aua.ben.Eu() },
                    new ChecklistItemTemplate { Code = aua.ben.Ey(), Title = aua.ben.EZ(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ez(), Title = aua.ben.eA(), Tolerance = aua.ben.Eu() },
                    new ChecklistItemTemplate { Code = aua.ben.ea(), Title = aua.ben.eB(), Tolerance = aua.ben.Eu() },
                    new ChecklistItemTemplate { Code = aua.ben.eb(), Title = aua.ben.eC(), Tolerance = aua.ben.Eu() },
                    new ChecklistItemTemplate { Code = aua.ben.ec(), Title = aua.ben.eD(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.ed(), Title = aua.ben.eE(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.ee(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.eF(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.ef(), Tolerance = aua.ben.dB() },
                }
            });

            // 23 items: dE with 10 checks, dI with 6 and @do with 4, so 3 headers and 20 checks.
            // Only two checks use a tolerance call other than aua.ben.dB(): dF with ER and dk with
            // er, so 18 of the 20 share dB. The dE header takes its title from aua.ben.eH(), the
            // same header title that eight of the nine finish templates open with.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.dC(),
                WorkTypeCode = aua.ben.eG(),
                WorkTypeName = aua.ben.eg(),
                Standard = aua.ben.dt(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.eH(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.Eq(), Tolerance = aua.ben.ER() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.eh(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.ei(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eJ(), Title = aua.ben.ej(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eK(), Title = aua.ben.ek(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eL(), Title = aua.ben.el(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eM(), Title = aua.ben.em(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eN(), Title = aua.ben.en(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eO(), Title = aua.ben.eo(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eP(), Title = aua.ben.ep(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.eQ(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.eq(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.eR(), Tolerance = aua.ben.er() },
                    new ChecklistItemTemplate { Code = aua.ben.dl(), Title = aua.ben.eS(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dN(), Title = aua.ben.es(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.EL(), Title = aua.ben.eT(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ex(), Title = aua.ben.et(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.eU(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.eu(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.eV(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dr(), Title = aua.ben.ev(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eW(), Title = aua.ben.ew(), Tolerance = aua.ben.dB() },
                }
            });

            // Switches Standard to aua.ben.eY(), which only the next template also uses. 17 items
            // in two sections with no @do section: dE with 8 checks and dI with 7, so 2 headers
            // and 15 checks. eI and dJ share Tolerance aua.ben.FB(). The dg check uses FA, which
            // the fourth finish template also uses for its fg check.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.dC(),
                WorkTypeCode = aua.ben.eX(),
                WorkTypeName = aua.ben.ex(),
                Standard = aua.ben.eY(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.ey(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.eZ(), Tolerance = aua.ben.dG() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.ez(), Tolerance = aua.ben.FA() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.Fa(), Tolerance = aua.ben.FB() },
                    new ChecklistItemTemplate { Code = aua.ben.eJ(), Title = aua.ben.Fb(), Tolerance = aua.ben.FC() },
                    new ChecklistItemTemplate { Code = aua.ben.eK(), Title = aua.ben.Fc(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eL(), Title = aua.ben.FD(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eM(), Title = aua.ben.Fd(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eN(), Title = aua.ben.FE(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.Fe(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.FF(), Tolerance = aua.ben.FB() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.Ff(), Tolerance = aua.ben.FG() },
                    new ChecklistItemTemplate { Code = aua.ben.dl(), Title = aua.ben.Fg(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dN(), Title = aua.ben.FH(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.EL(), Title = aua.ben.Fh(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ex(), Title = aua.ben.FI(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ey(), Title = aua.ben.Fi(), Tolerance = aua.ben.dB() },
                }
            });

            // 22 items: dE with 7 checks, dI with 6 and @do with 6, so 3 headers and 19 checks.
            // Titles aua.ben.Fg(), FH(), FI() and Fi() sit here under codes eJ through eM, while
            // the previous template used them under dl, dN, Ex and Ey. The same title can
            // therefore appear under a different code and section. Only eI uses a tolerance other
            // than dB, taken from FM.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.dC(),
                WorkTypeCode = aua.ben.FJ(),
                WorkTypeName = aua.ben.Fj(),
                Standard = aua.ben.eY(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.FK(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.Fk(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.FL(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.Fl(), Tolerance = aua.ben.FM() },
                    new ChecklistItemTemplate { Code = aua.ben.eJ(), Title = aua.ben.Fg(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eK(), Title = aua.ben.FH(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eL(), Title = aua.ben.FI(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eM(), Title = aua.ben.Fi(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.Fm(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.FN(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.Fn(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dl(), Title = aua.ben.FO(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dN(), Title = aua.ben.Fo(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.EL(), Title = aua.ben.FP(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ex(), Title = aua.ben.Fp(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.FQ(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.Fq(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.FR(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dr(), Title = aua.ben.Fr(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eW(), Title = aua.ben.FS(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Fs(), Title = aua.ben.FT(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ft(), Title = aua.ben.FU(), Tolerance = aua.ben.dB() },
                }
            });
        }

        private static void AddJapaneseFinishArchitectureTemplates()
        {
            // 24 items: dE with 3 checks, dI with 3, @do with 12 and dW with 2, giving 4 headers
            // and 20 checks. In the @do section, seven checks from dr through fj each take a
            // different tolerance call (fD, fE, fF, fG, fh, fJ, fk); dp, dq and the last three use
            // dB. The dW header's title call fO is reused by the next template for its dX header.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.Fu(),
                WorkTypeCode = aua.ben.FV(),
                WorkTypeName = aua.ben.Fv(),
                Standard = aua.ben.FW(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.de(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.Fw(), Tolerance = aua.ben.dG() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.FX(), Tolerance = aua.ben.ER() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.Fx(), Tolerance = aua.ben.Eu() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.FY(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.Fy(), Tolerance = aua.ben.FZ() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.Fz(), Tolerance = aua.ben.fA() },
                    new ChecklistItemTemplate { Code = aua.ben.dl(), Title = aua.ben.fa(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.fB(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.fb(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.fC(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dr(), Title = aua.ben.fc(), Tolerance = aua.ben.fD() },
                    new ChecklistItemTemplate { Code = aua.ben.eW(), Title = aua.ben.fd(), Tolerance = aua.ben.fE() },
                    new ChecklistItemTemplate { Code = aua.ben.Fs(), Title = aua.ben.fe(), Tolerance = aua.ben.fF() },
                    new ChecklistItemTemplate { Code = aua.ben.Ft(), Title = aua.ben.ff(), Tolerance = aua.ben.fG() },
                    new ChecklistItemTemplate { Code = aua.ben.fg(), Title = aua.ben.fH(), Tolerance = aua.ben.fh() },
                    new ChecklistItemTemplate { Code = aua.ben.fI(), Title = aua.ben.fi(), Tolerance = aua.ben.fJ() },
                    new ChecklistItemTemplate { Code = aua.ben.fj(), Title = aua.ben.fK(), Tolerance = aua.ben.fk() },
                    new ChecklistItemTemplate { Code = aua.ben.fL(), Title = aua.ben.fl(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.fM(), Title = aua.ben.fm(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.fN(), Title = aua.ben.fn(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.fO(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Eo(), Title = aua.ben.fo(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.fP(), Title = aua.ben.fp(), Tolerance = aua.ben.dB() },
                }
            });

            // 23 items in five sections: dE with 2 checks, dI with 2, @do with 5, dW with 7 and dX
            // with 2, so 5 headers and 18 checks. The dX header takes title aua.ben.fO(), which
            // the previous template gave to its dW header, so the same header text can open
            // different sections. Eo and Ga share Tolerance fZ, and fP uses GA, which the sixth
            // finish template also uses.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.Fu(),
                WorkTypeCode = aua.ben.fQ(),
                WorkTypeName = aua.ben.fq(),
                Standard = aua.ben.fR(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.eH(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.fr(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.fS(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.fs(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.fT(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.ft(), Tolerance = aua.ben.fU() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.fu(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.fV(), Tolerance = aua.ben.fv() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.fW(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dr(), Title = aua.ben.fw(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eW(), Title = aua.ben.fX(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Fs(), Title = aua.ben.fx(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.fY(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Eo(), Title = aua.ben.fy(), Tolerance = aua.ben.fZ() },
                    new ChecklistItemTemplate { Code = aua.ben.fP(), Title = aua.ben.fz(), Tolerance = aua.ben.GA() },
                    new ChecklistItemTemplate { Code = aua.ben.Ga(), Title = aua.ben.GB(), Tolerance = aua.ben.fZ() },
                    new ChecklistItemTemplate { Code = aua.ben.Gb(), Title = aua.ben.GC(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gc(), Title = aua.ben.GD(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gd(), Title = aua.ben.GE(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ge(), Title = aua.ben.GF(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dX(), Title = aua.ben.fO(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Gf(), Title = aua.ben.GG(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gg(), Title = aua.ben.GH(), Tolerance = aua.ben.Gh() },
                }
            });

            // 22 items: dE with 5 checks, dI with 2, @do with 4, dW with 3 and dX with 3, so 5
            // headers and 17 checks. Standard comes from aua.ben.GJ(), which no other template
            // uses. Five checks take tolerance calls found only here (GN, GP, GS, GT and Gw); the
            // rest use dB. The last check, Gv with Gw, closes the dX section.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.Fu(),
                WorkTypeCode = aua.ben.GI(),
                WorkTypeName = aua.ben.Gi(),
                Standard = aua.ben.GJ(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.eH(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.Gj(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.GK(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.Gk(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eJ(), Title = aua.ben.GL(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eK(), Title = aua.ben.Gl(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.GM(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.Gm(), Tolerance = aua.ben.GN() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.Gn(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.GO(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.Go(), Tolerance = aua.ben.GP() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.Gp(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dr(), Title = aua.ben.GQ(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eW(), Title = aua.ben.Gq(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.GR(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Eo(), Title = aua.ben.Gr(), Tolerance = aua.ben.GS() },
                    new ChecklistItemTemplate { Code = aua.ben.fP(), Title = aua.ben.Gs(), Tolerance = aua.ben.GT() },
                    new ChecklistItemTemplate { Code = aua.ben.Ga(), Title = aua.ben.Gt(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dX(), Title = aua.ben.GU(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Gf(), Title = aua.ben.Gu(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gg(), Title = aua.ben.GV(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gv(), Title = aua.ben.GW(), Tolerance = aua.ben.Gw() },
                }
            });

            // 24 items: dE with 6 checks, dI with 4, @do with 7 and dW with 3, with no dX section,
            // so 4 headers and 20 checks. It shares Standard aua.ben.GY() with the next template.
            // The gD tolerance on dk here reappears on dq in each of the next two templates. The
            // gI tolerance on Ft recurs on the Eo check of the next two.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.Fu(),
                WorkTypeCode = aua.ben.GX(),
                WorkTypeName = aua.ben.Gx(),
                Standard = aua.ben.GY(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.eH(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.Gy(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.GZ(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.Gz(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eJ(), Title = aua.ben.gA(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eK(), Title = aua.ben.ga(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eL(), Title = aua.ben.gB(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.gb(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.gC(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.gc(), Tolerance = aua.ben.gD() },
                    new ChecklistItemTemplate { Code = aua.ben.dl(), Title = aua.ben.gd(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dN(), Title = aua.ben.gE(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.ge(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.gF(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.gf(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dr(), Title = aua.ben.gG(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eW(), Title = aua.ben.gg(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Fs(), Title = aua.ben.gH(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ft(), Title = aua.ben.gh(), Tolerance = aua.ben.gI() },
                    new ChecklistItemTemplate { Code = aua.ben.fg(), Title = aua.ben.gi(), Tolerance = aua.ben.FA() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.gJ(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Eo(), Title = aua.ben.gj(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.fP(), Title = aua.ben.gK(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ga(), Title = aua.ben.gk(), Tolerance = aua.ben.dB() },
                }
            });

            // 25 items: dE with 4 checks, dI with 1, @do with 2, dW with 8 and dX with 5, so 5
            // headers and 20 checks. Its dI header takes title aua.ben.de(), which several base
            // templates gave to dE headers, while its own dE header keeps eH. The dW section,
            // eight checks from Eo through gu, is the longest section here. Only gu falls outside
            // the run the last template shares.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.Fu(),
                WorkTypeCode = aua.ben.gL(),
                WorkTypeName = aua.ben.gl(),
                Standard = aua.ben.GY(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.eH(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.gM(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.gm(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.gN(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eJ(), Title = aua.ben.gn(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.de(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.gO(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.gb(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.go(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.gP(), Tolerance = aua.ben.gD() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.gp(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Eo(), Title = aua.ben.gQ(), Tolerance = aua.ben.gI() },
                    new ChecklistItemTemplate { Code = aua.ben.fP(), Title = aua.ben.gq(), Tolerance = aua.ben.gR() },
                    new ChecklistItemTemplate { Code = aua.ben.Ga(), Title = aua.ben.gr(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gb(), Title = aua.ben.gS(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gc(), Title = aua.ben.gs(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gd(), Title = aua.ben.gT(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ge(), Title = aua.ben.gt(), Tolerance = aua.ben.gU() },
                    new ChecklistItemTemplate { Code = aua.ben.gu(), Title = aua.ben.gV(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dX(), Title = aua.ben.gv(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Gf(), Title = aua.ben.gW(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gg(), Title = aua.ben.gw(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gv(), Title = aua.ben.gX(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.gx(), Title = aua.ben.gY(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.gy(), Title = aua.ben.gZ(), Tolerance = aua.ben.dB() },
                }
            });

            // 24 items: dE with 5 checks, dI with 1, @do with 2, dW with 4 and dX with 7, so 5
            // headers and 19 checks. Its first two checks, titles gM and gm under dF and dg, match
            // the previous template, as does dq with title gP and tolerance gD. Title aua.ben.Hf()
            // with tolerance GA appears twice, on Ga and on Gg, so a lookup by title can return
            // two items in this template.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.Fu(),
                WorkTypeCode = aua.ben.gz(),
                WorkTypeName = aua.ben.HA(),
                Standard = aua.ben.Ha(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.eH(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.gM(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.gm(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.HB(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eJ(), Title = aua.ben.Hb(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eK(), Title = aua.ben.HC(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.de(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.Hc(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.HD(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.Hd(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.gP(), Tolerance = aua.ben.gD() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.HE(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Eo(), Title = aua.ben.He(), Tolerance = aua.ben.gI() },
                    new ChecklistItemTemplate { Code = aua.ben.fP(), Title = aua.ben.HF(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ga(), Title = aua.ben.Hf(), Tolerance = aua.ben.GA() },
                    new ChecklistItemTemplate { Code = aua.ben.Gb(), Title = aua.ben.HG(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dX(), Title = aua.ben.Hg(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Gf(), Title = aua.ben.HH(), Tolerance = aua.ben.gI() },
                    new ChecklistItemTemplate { Code = aua.ben.Gg(), Title = aua.ben.Hf(), Tolerance = aua.ben.GA() },
                    new ChecklistItemTemplate { Code = aua.ben.Gv(), Title = aua.ben.Hh(), Tolerance = aua.ben.gR() },
                    new ChecklistItemTemplate { Code = aua.ben.gx(), Title = aua.ben.HI(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.gy(), Title = aua.ben.gT(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Hi(), Title = aua.ben.gr(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.HJ(), Title = aua.ben.Hj(), Tolerance = aua.ben.dB() },
                }
            });

            // The largest template, 29 items: dE with 4 checks, dI with 1, @do with 4, dW with 8
            // and dX with 7, so 5 headers and 24 checks. Standard comes from aua.ben.HL(), shared
            // with the last two templates. The first 13 items, up to and including the dW header,
            // match the next template call for call. After that the two differ: this one attaches
            // tolerances such as HP, HT, HU, fF, HX and dV to checks in its dW and dX sections.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.Fu(),
                WorkTypeCode = aua.ben.HK(),
                WorkTypeName = aua.ben.Hk(),
                Standard = aua.ben.HL(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.eH(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.Hl(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.HM(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.Hm(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eJ(), Title = aua.ben.HN(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.de(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.Hn(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.HO(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.Ho(), Tolerance = aua.ben.HP() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.Hp(), Tolerance = aua.ben.HQ() },
                    new ChecklistItemTemplate { Code = aua.ben.dr(), Title = aua.ben.Hq(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eW(), Title = aua.ben.HR(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.Hr(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Eo(), Title = aua.ben.HS(), Tolerance = aua.ben.HP() },
                    new ChecklistItemTemplate { Code = aua.ben.fP(), Title = aua.ben.Hs(), Tolerance = aua.ben.HT() },
                    new ChecklistItemTemplate { Code = aua.ben.Ga(), Title = aua.ben.Ht(), Tolerance = aua.ben.HU() },
                    new ChecklistItemTemplate { Code = aua.ben.Gb(), Title = aua.ben.Hu(), Tolerance = aua.ben.fF() },
                    new ChecklistItemTemplate { Code = aua.ben.Gc(), Title = aua.ben.HV(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gd(), Title = aua.ben.Hv(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ge(), Title = aua.ben.HW(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.gu(), Title = aua.ben.Hw(), Tolerance = aua.ben.HX() },
                    new ChecklistItemTemplate { Code = aua.ben.dX(), Title = aua.ben.Hx(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Gf(), Title = aua.ben.HY(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gg(), Title = aua.ben.Hy(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gv(), Title = aua.ben.HZ(), Tolerance = aua.ben.dV() },
                    new ChecklistItemTemplate { Code = aua.ben.gx(), Title = aua.ben.Hz(), Tolerance = aua.ben.HX() },
                    new ChecklistItemTemplate { Code = aua.ben.gy(), Title = aua.ben.hA(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Hi(), Title = aua.ben.ha(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.HJ(), Title = aua.ben.hB(), Tolerance = aua.ben.dB() },
                }
            });

            // 22 items: dE with 4 checks, dI with 1, @do with 4, dW with 4 and dX with 4, so 5
            // headers and 17 checks. Its first 13 items repeat the previous template's, including
            // dp with HP and dq with HQ, so editing one of those entries in only one template
            // makes the two drift apart. Title HV sits under Gb here with tolerance HX, while the
            // previous template had HV under Gc with dB.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.Fu(),
                WorkTypeCode = aua.ben.hb(),
                WorkTypeName = aua.ben.hC(),
                Standard = aua.ben.HL(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.eH(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.Hl(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.HM(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.Hm(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eJ(), Title = aua.ben.HN(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.de(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.Hn(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.HO(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.Ho(), Tolerance = aua.ben.HP() },
                    new ChecklistItemTemplate { Code = aua.ben.dq(), Title = aua.ben.Hp(), Tolerance = aua.ben.HQ() },
                    new ChecklistItemTemplate { Code = aua.ben.dr(), Title = aua.ben.Hq(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eW(), Title = aua.ben.HR(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.Hr(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Eo(), Title = aua.ben.hc(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.fP(), Title = aua.ben.hD(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ga(), Title = aua.ben.hd(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gb(), Title = aua.ben.HV(), Tolerance = aua.ben.HX() },
                    new ChecklistItemTemplate { Code = aua.ben.dX(), Title = aua.ben.Hx(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Gf(), Title = aua.ben.hE(), Tolerance = aua.ben.HX() },
                    new ChecklistItemTemplate { Code = aua.ben.Gg(), Title = aua.ben.he(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gv(), Title = aua.ben.hF(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.gx(), Title = aua.ben.hf(), Tolerance = aua.ben.dB() },
                }
            });

            // Last template, at index 16 of AllTemplates. 21 items: dE with 4 checks, dI with 5,
            // @do with 1 and dW with 7, with no dX section, so 4 headers and 17 checks. Only dg
            // with hI and dl with hl use a tolerance other than dB. The dW section keeps the code
            // run Eo, fP, Ga, Gb, Gc, Gd, Ge that also appears in the second, fifth and seventh
            // finish templates.
            Templates.Add(new ChecklistWorkTypeTemplate
            {
                Category = aua.ben.Fu(),
                WorkTypeCode = aua.ben.hG(),
                WorkTypeName = aua.ben.hg(),
                Standard = aua.ben.HL(),
                Items = new List<ChecklistItemTemplate>
                {
                    new ChecklistItemTemplate { Code = aua.ben.dE(), Title = aua.ben.eH(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dF(), Title = aua.ben.hH(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dg(), Title = aua.ben.hh(), Tolerance = aua.ben.hI() },
                    new ChecklistItemTemplate { Code = aua.ben.eI(), Title = aua.ben.hi(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.eJ(), Title = aua.ben.hJ(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dI(), Title = aua.ben.hj(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dJ(), Title = aua.ben.hK(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dk(), Title = aua.ben.hk(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dl(), Title = aua.ben.hL(), Tolerance = aua.ben.hl() },
                    new ChecklistItemTemplate { Code = aua.ben.dN(), Title = aua.ben.hM(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.EL(), Title = aua.ben.hm(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.@do(), Title = aua.ben.hN(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.dp(), Title = aua.ben.hn(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.dW(), Title = aua.ben.hO(), Tolerance = aua.ben.BG(), IsHeader = true },
                    new ChecklistItemTemplate { Code = aua.ben.Eo(), Title = aua.ben.ho(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.fP(), Title = aua.ben.hP(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ga(), Title = aua.ben.hp(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gb(), Title = aua.ben.hQ(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gc(), Title = aua.ben.hq(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Gd(), Title = aua.ben.hR(), Tolerance = aua.ben.dB() },
                    new ChecklistItemTemplate { Code = aua.ben.Ge(), Title = aua.ben.hr(), Tolerance = aua.ben.dB() },
                }
            });
        }
    }
}
