// Namespaces that model files import and that hold no type of their own.
namespace ui { }

namespace Zalroren.Helpers { }

namespace Zalroren.Utilities { }
