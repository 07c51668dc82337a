// Stand-in for the Magic docking library: only the members the designer calls, written from
// those callers on plain Windows Forms.
namespace Crownwood.Magic.Docking
{
    /// <summary>
    /// The edge of the host a content is docked at. The values equal those of
    /// System.Windows.Forms.DockStyle for the same edge, so a state casts to its DockStyle.
    /// </summary>
    public enum State
    {
        DockTop = 1,
        DockBottom = 2,
        DockLeft = 3,
        DockRight = 4
    }
}
