/*
 * Categories for stored project images, numbered 0 to 3.
 */
namespace Zalroren.Models;

public enum ProjectAssetCategory
{
	FloorPlan,
	ZonePhoto,
	TaskBefore,
	TaskAfter
}
