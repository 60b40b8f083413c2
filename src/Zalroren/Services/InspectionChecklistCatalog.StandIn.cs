// STAND-IN, to be deleted when src/Zalroren-Desktop/Services/InspectionChecklistCatalog.cs (the built-in
// inspection checklists, which the templates/checklists work joins with its strings) joins the build. Until
// then the pin list panel's "checklist templates" menu lists no templates. (README: "Stand-ins".)
namespace Zalroren.Services;

public static class InspectionChecklistCatalog
{
    public static IEnumerable<ChecklistWorkTypeTemplate> GetByCategory(string category) => Enumerable.Empty<ChecklistWorkTypeTemplate>();
}
