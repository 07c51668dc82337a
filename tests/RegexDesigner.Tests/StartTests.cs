/*
 * Starts the main window on the shared UI thread and checks its layout. Each of the seven designer
 * panels must sit in a visible tabbed window whose tab text equals the panel title. The language
 * element tree must be filled, and the toolbar must sit at the top.
 */
using System.Linq;
using System.Windows.Forms;
using Crownwood.Magic.Docking;
using Xunit;

namespace Zalnomex.Decipher.GUI.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowDocksAllPanelsUnderTheToolbar()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    RuleDesignerWindow[] panels = { form._panelInputText, form._panelMatchResults, form._panelRegularExpression,
                        form._panelOptions, form._panelReplaceExpression, form._panelReplaceResults, form._panelLanguageElements };
                    foreach (RuleDesignerWindow panel in panels)
                    {
                        // The panel's direct parent carries the tab text, and the tabbed window is
                        // three levels up.
                        WindowContentTabbed window = Assert.IsType<WindowContentTabbed>(panel.Parent.Parent.Parent);
                        Assert.True(window.Visible, panel.Title);
                        Assert.Equal(panel.Title, panel.Parent.Text);
                    }

                    TreeView tree = Ui.Get<TreeView>(form._panelLanguageElements, "ctlLangElementTreeView");
                    Assert.Contains("Quantifiers", tree.Nodes.Cast<TreeNode>().Select(n => n.Text));

                    ToolBar toolbar = Ui.Get<ToolBar>(form, "tbMain");
                    // WinForms docks controls from the highest child index down, so the toolbar at
                    // the last index is docked first and takes the top edge.
                    Assert.Equal(form.Controls.Count - 1, form.Controls.GetChildIndex(toolbar));
                    Assert.Equal(0, toolbar.Top);
                }
            });
        }
    }
}
