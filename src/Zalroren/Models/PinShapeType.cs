/*
 * Shapes a pin can be drawn as, with one alias.
 */
namespace Zalroren.Models;

public enum PinShapeType
{
	Point,
	Rectangle,
	Polygon,
	Cloud,
	Arrow,
	Circle,
	Line,
	Note,
	/// <summary>
	/// None shares value 0 with Point, so default(PinShapeType) is Point.
	/// </summary>
	None = Point
}
