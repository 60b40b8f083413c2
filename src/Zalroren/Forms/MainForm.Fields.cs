/*
 * Gives the shared controls, services and flags of the main window several names each, through
 * properties that read or write the declared field on every access, so no name holds its own copy.
 * A name with a setter replaces the field for all its other names at once; read-only names cannot
 * assign it. Some names share storage across different-looking roles, such as one status label or
 * one flag under two names. The rest are plain fields: null-forgiven placeholders, optional items
 * that stay null unless set, settings-dialog controls and pending values, and the project file
 * constants.
 */
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

// One field, many names: the pieces of the main window call the fields that MainForm.cs declares under
// other names (the readable spellings of each piece). Each other name is a one-line alias of the declared field; fields that only one piece names
// are declared here.
public partial class MainForm
{
    // projectService
    private ProjectService _projectService => projectService;
    /// <summary>
    /// Three names for the same service; none of them can assign it.
    /// </summary>
    private ProjectService _projectManager => projectService;
    private ProjectService _planService => projectService;

    // csvService, excelService
    private CsvService _csv => csvService;
    /// <summary>
    /// Read-only names for the two file services.
    /// </summary>
    private ExcelService _excelService => excelService;

    // tabControl: the main tabs, the plan tab first and one tab per open zone
    private TabControl _tabControl => tabControl;
    /// <summary>
    /// Read-only names for the main tab control; _mainTabs below is the only name that can replace
    /// it.
    /// </summary>
    private TabControl _mainTabControl => tabControl;
    private TabControl _zoneTabs => tabControl;
    private TabControl _sheetTabControl => tabControl;
    private TabControl _pinTabs => tabControl;
    /// <summary>
    /// The cast throws InvalidCastException if tabControl holds a plain TabControl; assigning
    /// through this name changes what every other tab-control name returns.
    /// </summary>
    private DarkTabControl _mainTabs { get => (DarkTabControl)tabControl; set => tabControl = value; }

    // planTabPage, splitContainer
    private TabPage _pageListTab => planTabPage;
    private TabPage _introTab => planTabPage;
    /// <summary>
    /// The only planTabPage name with a setter.
    /// </summary>
    private TabPage _layoutTab { get => planTabPage; set => planTabPage = value; }
    /// <summary>
    /// Replacing the split container through this name replaces splitContainer itself.
    /// </summary>
    private SplitContainer _rightSplit { get => splitContainer; set => splitContainer = value; }

    // floorPlanControl
    private FloorPlanControl _floorPlanControl { get => floorPlanControl; set => floorPlanControl = value; }
    /// <summary>
    /// Read-only names; only _floorPlanControl can replace the canvas control.
    /// </summary>
    private FloorPlanControl _planControl => floorPlanControl;
    private FloorPlanControl _planCanvas => floorPlanControl;
    private FloorPlanControl floorPlan => floorPlanControl;
    private FloorPlanControl m_canvas => floorPlanControl;

    // pinListPanel
    private PinListPanel _pinList { get => pinListPanel; set => pinListPanel = value; }
    /// <summary>
    /// Read-only names for the same panel that _pinList can replace.
    /// </summary>
    private PinListPanel _pinListPanel => pinListPanel;
    private PinListPanel _sidePanel => pinListPanel;
    private PinListPanel _pinPanel => pinListPanel;

    // planImage: the full image of the plan on the canvas
    private Image? _originalImage { get => planImage; set => planImage = value; }
    /// <summary>
    /// Both setters only swap the reference in planImage; the previous image is not disposed here,
    /// and _backgroundImage and _keyplanImage see the new one at once.
    /// </summary>
    private Image? _currentFloorPlanImage { get => planImage; set => planImage = value; }
    private Image? _backgroundImage => planImage;
    private Image? _keyplanImage => planImage;

    // menuStrip and its menus
    private MenuStrip _menuStrip => menuStrip;
    private MenuStrip _menu { get => menuStrip; set => menuStrip = value; }
    /// <summary>
    /// Each setter in this group writes the numbered field, so replacing an item through its
    /// readable name is seen by every other name of that item.
    /// </summary>
    private ToolStripMenuItem _fileMenu { get => menuItem1; set => menuItem1 = value; }
    /// <summary>
    /// Same item as _fileMenu, read-only.
    /// </summary>
    private ToolStripMenuItem _fileMenuItem => menuItem1;
    private ToolStripMenuItem _newMenuItem { get => menuItem2; set => menuItem2 = value; }
    private ToolStripMenuItem _openMenuItem { get => menuItem3; set => menuItem3 = value; }
    private ToolStripMenuItem _openFromCloudMenuItem { get => menuItem4; set => menuItem4 = value; }
    private ToolStripMenuItem _closeMenuItem { get => menuItem5; set => menuItem5 = value; }
    private ToolStripMenuItem _saveMenuItem { get => menuItem6; set => menuItem6 = value; }
    /// <summary>
    /// _saveMenu and _saveAsMenu are read-only second names of the items above them.
    /// </summary>
    private ToolStripMenuItem _saveMenu => menuItem6;
    private ToolStripMenuItem _saveAsMenuItem { get => menuItem7; set => menuItem7 = value; }
    private ToolStripMenuItem _saveAsMenu => menuItem7;
    private ToolStripMenuItem _exportPdfMenuItem { get => menuItem8; set => menuItem8 = value; }
    /// <summary>
    /// Same item as _exportPdfMenuItem.
    /// </summary>
    private ToolStripMenuItem _reportMenu => menuItem8;
    private ToolStripMenuItem _settingsMenuItem { get => menuItem9; set => menuItem9 = value; }
    private ToolStripMenuItem _userSettingsMenu => menuItem9;
    private ToolStripMenuItem _editMenu { get => menuItem10; set => menuItem10 = value; }
    private ToolStripMenuItem _editMenuItem => menuItem10;
    private ToolStripMenuItem _undoMenuItem { get => menuItem11; set => menuItem11 = value; }
    private ToolStripMenuItem _redoMenuItem { get => menuItem12; set => menuItem12 = value; }
    private ToolStripMenuItem _viewMenu { get => menuItem13; set => menuItem13 = value; }
    private ToolStripMenuItem _viewMenuItem => menuItem13;
    private ToolStripMenuItem _showMarkupDialogMenuItem { get => menuItem14; set => menuItem14 = value; }
    private ToolStripMenuItem _viewItem1 { get => menuItem15; set => menuItem15 = value; }
    /// <summary>
    /// Same item as _viewItem1.
    /// </summary>
    private ToolStripMenuItem menuHeatmap => menuItem15;
    /// <summary>
    /// menuItem16 has only this read-only name here.
    /// </summary>
    private ToolStripMenuItem _simulationMenu => menuItem16;
    private ToolStripMenuItem _viewItem2 { get => menuItem17; set => menuItem17 = value; }
    /// <summary>
    /// Two more read-only names for menuItem17, which only _viewItem2 can replace.
    /// </summary>
    private ToolStripMenuItem _hideTaskCalloutsMenuItem => menuItem17;
    private ToolStripMenuItem menuLabels => menuItem17;
    private ToolStripMenuItem _layoutPreviewItem { get => menuItem20; set => menuItem20 = value; }
    private ToolStripMenuItem _duplicateMenuItem { get => menuItem21; set => menuItem21 = value; }
    private ToolStripMenuItem _fullScreenMenuItem { get => menuItem22; set => menuItem22 = value; }
    private ToolStripMenuItem _viewItem3 { get => menuItem23; set => menuItem23 = value; }
    private ToolStripMenuItem _viewItem4 { get => menuItem24; set => menuItem24 = value; }
    private ToolStripMenuItem _markupDialogItem { get => menuItem25; set => menuItem25 = value; }
    private ToolStripMenuItem _toolsMenu { get => menuItem26; set => menuItem26 = value; }
    private ToolStripMenuItem _toolsMenuItem => menuItem26;
    private ToolStripMenuItem _toolsItem1 { get => menuItem27; set => menuItem27 = value; }
    private ToolStripMenuItem _toolsItem2 { get => menuItem28; set => menuItem28 = value; }
    private ToolStripMenuItem _toolsItem3 { get => menuItem29; set => menuItem29 = value; }
    private ToolStripMenuItem _toolsItem4 { get => menuItem30; set => menuItem30 = value; }
    private ToolStripMenuItem _toolsItem5 { get => menuItem31; set => menuItem31 = value; }
    private ToolStripMenuItem _toolsItem6 { get => menuItem32; set => menuItem32 = value; }
    private ToolStripMenuItem _helpMenu { get => menuItem33; set => menuItem33 = value; }
    private ToolStripMenuItem _userGuideMenuItem { get => menuItem34; set => menuItem34 = value; }
    private ToolStripMenuItem _whatsNewMenuItem { get => menuItem35; set => menuItem35 = value; }
    private ToolStripMenuItem _checkUpdatesMenuItem { get => menuItem36; set => menuItem36 = value; }
    private ToolStripMenuItem _aboutMenuItem { get => menuItem37; set => menuItem37 = value; }
    /// <summary>
    /// These three items have no setter name, so they can only be replaced through their declared
    /// fields.
    /// </summary>
    private ToolStripMenuItem _dataMenuItem => menuItem38;
    private ToolStripMenuItem _recentProjectsMenu => menuItem39;
    private ToolStripMenuItem _managePlanPhotosMenuItem => menuItem40;

    // quick-access bar: toolButton1..3 are its save, undo and redo buttons
    private ToolStripButton _saveButton { get => toolButton1; set => toolButton1 = value; }
    private ToolStripButton _undoButton { get => toolButton2; set => toolButton2 = value; }
    private ToolStripButton _redoButton { get => toolButton3; set => toolButton3 = value; }
    /// <summary>
    /// Returns the list object itself, so adding or removing buttons through this name changes
    /// toolButtons.
    /// </summary>
    private List<ToolStripButton> _quickAccessButtons => toolButtons;
    /// <summary>
    /// The ! only silences the nullability warning; assigning null still stores null in
    /// toolDropDown1.
    /// </summary>
    private ToolStripDropDownButton? _quickAccessMenu { get => toolDropDown1; set => toolDropDown1 = value!; }
    private bool _gMenuOpen { get => stateFlag1; set => stateFlag1 = value; }
    private bool _isMenuAccelActive { get => stateFlag2; set => stateFlag2 = value; }

    // full screen, toast and autosave timers
    private System.Windows.Forms.Timer? _toastTimer { get => timer1; set => timer1 = value!; }
    private System.Windows.Forms.Timer? _autosaveTimer => timer2;
    private bool _autosaveInProgress { get => stateFlag3; set => stateFlag3 = value; }

    // the plan photo shown on the canvas
    private PlanPhoto? _currentPlanPhoto { get => currentPhoto; set => currentPhoto = value; }
    private PlanPhoto? _activePhoto => currentPhoto;
    private PlanPhoto? _currentPhoto => currentPhoto;
    private PlanPhoto? _activePlanPhoto => currentPhoto;
    private PlanPhoto? _maximizedPhoto => currentPhoto;

    // plan switcher in the status bar: previous, plan i/n drop-down, next
    private ToolStripButton _planPrevBtn { get => toolButton4; set => toolButton4 = value; }
    /// <summary>
    /// The previous and next buttons and the drop-down between them each have one name with a
    /// setter.
    /// </summary>
    private ToolStripDropDownButton _planPhotoDropdown { get => toolDropDown2; set => toolDropDown2 = value; }
    private ToolStripButton _planNextBtn { get => toolButton5; set => toolButton5 = value; }

    // drawing toolbar
    private ToolStripButton _btnManageViewport => viewportEditButton;
    /// <summary>
    /// Read-only names; none of these toolbar items can be replaced through this file.
    /// </summary>
    private ToolStripSplitButton _addPinSplitBtn => splitButton2;
    private ToolStripButton _btnHoldPinMode => toolButton6;
    private ToolStripButton _btnDuplicateMode => toolButton7;
    private ToolStripButton _taskCalloutsButton => toolButton8;
    /// <summary>
    /// Same button as _taskCalloutsButton.
    /// </summary>
    private ToolStripButton toolbarLabels => toolButton8;
    private ToolStripSplitButton _importSplitBtn { get => splitButton1; set => splitButton1 = value; }

    // status bar
    private StatusStrip _statusStrip { get => statusStrip; set => statusStrip = value; }
    private ToolStripStatusLabel _statusLabel => statusLabel;
    private ToolStripStatusLabel _statusBarFloorPlanName => statusLabel;
    /// <summary>
    /// statusLabel is reached under three names; assigning through _statusCountLabel changes the
    /// label the other two return.
    /// </summary>
    private ToolStripStatusLabel _statusCountLabel { get => statusLabel; set => statusLabel = value; }
    private ToolStripStatusLabel _peripheralStatusLabel { get => statusLabel2; set => statusLabel2 = value; }
    private ToolStripButton _zoomLockButton => toolButton9;
    /// <summary>
    /// Same button as _zoomLockButton.
    /// </summary>
    private ToolStripButton _btnFixedZoom => toolButton9;
    private ToolStripTextBox _zoomTextBox { get => statusTextBox; set => statusTextBox = value; }
    private ToolStripDropDownButton _zoomPresetBtn { get => statusDropDown; set => statusDropDown = value; }
    private ToolStripMenuItem _zoomMenuItem1 { get => menuItem41; set => menuItem41 = value; }
    private ToolStripMenuItem _zoomMenuItem2 { get => menuItem42; set => menuItem42 = value; }
    private ToolStripMenuItem _zoomMenuItem3 { get => menuItem43; set => menuItem43 = value; }
    private ToolStripButton _zoomInBtn { get => toolButton10; set => toolButton10 = value; }
    /// <summary>
    /// Nullable view of the same button as _zoomInBtn.
    /// </summary>
    private ToolStripButton? _tsbZoomIn => toolButton10;
    private ToolStripStatusLabel _statusRightLabel { get => statusLabel3; set => statusLabel3 = value; }
    /// <summary>
    /// Same label as _statusRightLabel.
    /// </summary>
    private ToolStripStatusLabel _autosaveStatusLabel => statusLabel3;

    // zoom lock, pin list collapsed (_pinListCollapsed) and its width, collapse label
    private bool _zoomLocked { get => stateFlag5; set => stateFlag5 = value; }
    /// <summary>
    /// Same flag as _zoomLocked: setting either name sets both.
    /// </summary>
    private bool _isManualLocked { get => stateFlag5; set => stateFlag5 = value; }
    private bool _pinListCollapsed { get => stateFlag6; set => stateFlag6 = value; }
    private Label _collapseLabel { get => label1; set => label1 = value; }

    // 4-D simulation bar: panel, play, timeline, date, range, speed, close, timer, first and last day, playing
    private Panel _simPanel { get => panel1; set => panel1 = value; }
    private Button _simPlayButton { get => button1; set => button1 = value; }
    private TrackBar _simTrackBar { get => trackBar1; set => trackBar1 = value; }
    private Label _simCurrentDateLabel { get => label2; set => label2 = value; }
    private Label _simDateStrip => label3;
    /// <summary>
    /// label3 is also _simDateStrip above, so replacing it here replaces both.
    /// </summary>
    private Label _pinCountLabel { get => label3; set => label3 = value; }
    private ComboBox _simSpeedCombo { get => comboBox1; set => comboBox1 = value; }
    /// <summary>
    /// This name is button2, listed with the simulation bar controls.
    /// </summary>
    private Button _copyZoneBtn { get => button2; set => button2 = value; }
    /// <summary>
    /// _simStart and _simEnd assign the declared DateTime fields directly; being value types,
    /// reading them returns a copy.
    /// </summary>
    private System.Windows.Forms.Timer _simTimer { get => timer3; set => timer3 = value; }
    private DateTime _simStart { get => firstDate; set => firstDate = value; }
    private DateTime _simEnd { get => secondDate; set => secondDate = value; }
    private bool _simPlaying { get => stateFlag7; set => stateFlag7 = value; }

    // fields that only one piece names
    private ToolStripButton _zoomOutBtn = null!;
    /// <summary>
    /// Nullable view of _zoomOutBtn.
    /// </summary>
    private ToolStripButton? _tsbZoomOut => _zoomOutBtn;
    /// <summary>
    /// null! marks these as non-null without giving a value: they hold null until assigned, and
    /// dereferencing one before that throws NullReferenceException.
    /// </summary>
    private ToolStripButton _statusActionBtn = null!;
    private ToolStripButton _fillPlanFromToolsBtn = null!;
    private ToolStripSplitButton _exportSplitBtn = null!;
    private ToolStripMenuItem _importExcelItem = null!;
    private ToolStripMenuItem _importGridItem = null!;
    private ToolStripMenuItem _importChecklistItem = null!;
    private ToolStripMenuItem _importBk1Item = null!;
    private ToolStripMenuItem _importExtraItem = null!;
    private ToolStripButton _screenshotBtn = null!;
    private ToolStripButton _toolbarActionBtn = null!;
    /// <summary>
    /// Optional items: null unless assigned, so callers must check them.
    /// </summary>
    private ToolStripMenuItem? _pinListMenu;
    private ToolStripMenuItem? _importCsvMenu;
    private ToolStripMenuItem? _exportCsvMenu;
    private ToolStripMenuItem? _exportListMenu;
    private Control? _canvasHost;
    private UiHandlers _actions = null!;
    /// <summary>
    /// Declared here without initializers, so these flags start false.
    /// </summary>
    private bool _pdfExporting;
    private bool _onboarding;
    /// <summary>
    /// Computed on each read from panel1, which is also _simPanel: true only when that panel exists
    /// and is visible, so there is no stored flag to keep in step.
    /// </summary>
    private bool _isDonemMode => panel1 != null && panel1.Visible;
    private bool _isHandMovingPinSelection;
    private bool _isAnimatingSelection;
    /// <summary>
    /// Null until a timer is assigned.
    /// </summary>
    private System.Windows.Forms.Timer? _selectionAnimTimer;

    // menu and toolbar items named by ApplyLanguage (null where this window has no such item)
    private ToolStripMenuItem? _mFileNew => _newMenuItem;
    /// <summary>
    /// Mapped names follow the item they alias and become null only if that item's field is null.
    /// </summary>
    private ToolStripMenuItem? _mFileOpen => _openMenuItem;
    private ToolStripMenuItem? _mFileRecent => _recentProjectsMenu;
    private ToolStripMenuItem? _mFileSave => _saveMenuItem;
    private ToolStripMenuItem? _mFileSaveAs => _saveAsMenuItem;
    private ToolStripMenuItem? _mFileExit => _closeMenuItem;
    private ToolStripMenuItem? _mEditUndo => _undoMenuItem;
    private ToolStripMenuItem? _mEditRedo => _redoMenuItem;
    private ToolStripMenuItem? _mEditDuplPin => _duplicateMenuItem;
    /// <summary>
    /// Declared here with no initializer, so these start null.
    /// </summary>
    private ToolStripMenuItem? _mEditSearch;
    private ToolStripMenuItem? _mEditDeletePin;
    private ToolStripMenuItem? _mViewZoomIn;
    private ToolStripMenuItem? _mViewZoomOut;
    private ToolStripMenuItem? _mViewFit => _layoutPreviewItem;
    private ToolStripMenuItem? _mViewTheme;
    private ToolStripMenuItem? _mViewLightTheme;
    private ToolStripMenuItem? _mViewDarkTheme;
    private ToolStripMenuItem? _mViewShapes;
    private ToolStripMenuItem? _mViewShapeCircle;
    private ToolStripMenuItem? _mViewShapePin;
    private ToolStripMenuItem? _mViewShapeArrow;
    private ToolStripMenuItem? _mViewShapeFreehand;
    private ToolStripMenuItem? _mViewShapeCross;
    private ToolStripMenuItem? _mViewLineThin;
    private ToolStripMenuItem? _mViewLineMedium;
    private ToolStripMenuItem? _mViewLineThick;
    private ToolStripMenuItem? _mViewLineExtraThick;
    private ToolStripMenuItem? _mExportPhotos;
    private ToolStripMenuItem? _mExportPhotoAll;
    private ToolStripMenuItem? _mExportPhotoOne;
    private ToolStripMenuItem? _mHelpShortcuts;
    private ToolStripMenuItem? _mHelpManual => _userGuideMenuItem;
    private ToolStripMenuItem? _mHelpUpdate => _checkUpdatesMenuItem;
    private ToolStripMenuItem? _mHelpSupport => _whatsNewMenuItem;
    private ToolStripMenuItem? _mHelpAbout => _aboutMenuItem;
    private ToolStripMenuItem? _menuPhotoImport;
    private ToolStripMenuItem? _menuPhotoImportClipboard;
    private ToolStripMenuItem? _menuPhotoFromScreenshot;
    private ToolStripMenuItem? _menuPhotoExportAll;
    private ToolStripItem? _toolStripImages;
    private ToolStripItem? _tsbFit;
    private ToolStripItem? _tsbPanPhoto;
    private ToolStripItem? _tsbSearch;
    private ToolStripItem? _searchBox;
    private ToolStripItem? _tsbSettings;
    private ToolStripItem? _tsMenuResetSize;
    private ToolStripItem? _tsMenuHelp;
    private ToolStripItem? _tsMenuCheckUpdate;
    private ToolStripItem? _statusSheet;

    // settings dialog
    private ComboBox? cmbTheme;
    /// <summary>
    /// Controls of the settings dialog; they are null until the dialog is built, and azb reads them
    /// with the null-forgiving operator.
    /// </summary>
    private ComboBox? cmbLanguage;
    private ThemedTrackBar? trkFontScale;
    private ThemedTrackBar? trkOpacity;
    private ThemedTrackBar? trkMaxTasks;
    private TextBox? txtFontScale;
    private TextBox? txtOpacity;
    private TextBox? txtMaxTasks;
    private PictureBox? _calloutPreview;
    /// <summary>
    /// Starts empty; azb reads and writes it through ddr.
    /// </summary>
    private string _pendingPlanCanvasBg = "";
    /// <summary>
    /// Pairs each swatch button with its colour string; the list starts empty.
    /// </summary>
    private List<(Button Button, string Color)> _bgSwatchButtons = new();
    /// <summary>
    /// The three pending values are copied from AppSettings when the window object is constructed,
    /// since field initializers run once per instance.
    /// </summary>
    private float _pendingFontScale = AppSettings.CalloutFontScale;
    private int _pendingOpacity = AppSettings.CalloutOpacity;
    private int _pendingMaxTasks = AppSettings.CalloutMaxTasks;

    // project files
    private const string ExtProject = ".pnp";
    private const string ImageSubfolder = "photos";
    /// <summary>
    /// Written out as a literal that equals ImageSubfolder followed by ImageFileSeparator, so
    /// changing either of those does not change it.
    /// </summary>
    private const string ImageBackupPrefix = "photos_";
    private const string ImageFileSeparator = "_";
    /// <summary>
    /// Year down to seconds in zero-padded fields, fourteen digits, so names built with it sort in
    /// time order.
    /// </summary>
    private const string DateTimeFileFormat = "yyyyMMddHHmmss";
    /// <summary>
    /// Compile-time concatenation with the dotted extension gives the pattern *.pnp.
    /// </summary>
    internal const string OpenPlannerFileFilter = "*" + ExtProject;
}
