/*
 * Holds one documentation-register entry: a new Guid is assigned on construction, and each of the
 * five text fields starts as the localized "unset" label, never null.
 */
#nullable enable
using System;
using Zalroren.Services;
namespace Zalroren.Models;

public class DocsRegisterItem
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string WorkType { get; set; } = ConstructionI18n.Get("Label.Unset");
    public string Material { get; set; } = ConstructionI18n.Get("Label.Unset");
    public string Method { get; set; } = ConstructionI18n.Get("Label.Unset");
    public string DesignSpec { get; set; } = ConstructionI18n.Get("Label.Unset");
    public string Notes { get; set; } = ConstructionI18n.Get("Label.Unset");
}
