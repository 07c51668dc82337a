// Stand-in for the Magic docking library: only the members the designer calls, written from
// those callers on plain Windows Forms.
namespace Crownwood.Magic.Common
{
    /// <summary>
    /// The look of the docking windows; the stand-in draws every style the same way.
    /// </summary>
    public enum VisualStyle
    {
        IDE
    }
}
