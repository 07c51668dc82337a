/*
 * Checks the rule designer panel and FormatRule, running each UI test body on the shared UI thread
 * through Ui.Run. Each UI test hosts the designer in an example form and drives it as a user
 * would: toolbar buttons are pressed through ToolBar's protected click handler, and private fields
 * are read with Ui.Get. The tests cover loading a rule, testing it, saving it, the prompt when
 * switching away from edits, inserting language elements, pattern caching and the layout file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;
using Zalnomex.Decipher.Engine;
using Zalnomex.Decipher.GUI.Examples;

namespace Zalnomex.Decipher.GUI.Tests
{
    public class RuleDesignerTests
    {
        /// <summary>
        /// Showing the form and pumping messages once creates the handles and docked panels before
        /// a test touches them.
        /// </summary>
        private static RuleDesignerExampleForm StartHost()
        {
            RuleDesignerExampleForm host = new RuleDesignerExampleForm();
            host.Show();
            Application.DoEvents();
            return host;
        }

        /// <summary>
        /// The pattern swaps a word character with the digit after it, so the sample "a1 b2" gives
        /// the replacement "1a 2b".
        /// </summary>
        private static FormatRule Rule(string title)
        {
            FormatRule rule = new FormatRule();
            rule.Title = title;
            rule.FindPattern = @"(\w)(\d)";
            rule.ReplacePattern = "$2$1";
            rule.SampleText = "a1 b2";
            rule.ExpressionOptions = RegexOptions.Singleline;
            return rule;
        }

        /// <summary>
        /// Single throws if no button, or more than one, carries the tag.
        /// </summary>
        private static void Press(panelRuleDesigner designer, string tag)
        {
            ToolBar toolbar = Ui.Get<ToolBar>(designer, "tbMain");
            ToolBarButton button = toolbar.Buttons.Cast<ToolBarButton>().Single(b => (string)b.Tag == tag);
            // ToolBarButton has no PerformClick, so the protected OnButtonClick is invoked to
            // raise ButtonClick as a real click would.
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(toolbar, new object[] { new ToolBarButtonClickEventArgs(button) });
        }

        [Fact]
        public void RuleEditLoadsTheRuleIntoEveryPanel()
        {
            Ui.Run(() =>
            {
                using (RuleDesignerExampleForm host = StartHost())
                {
                    panelRuleDesigner designer = host.Designer;
                    // A test run first fills the result panels, so the assertions below show that
                    // RuleEdit clears old results.
                    Press(designer, "Test");
                    Ui.WaitFor(() => designer._panelReplaceResults.Text != "");

                    designer.RuleEdit(Rule("Swap"));
                    Assert.Equal("Swap", Ui.Get<TextBox>(designer, "ctlTitle").Text);
                    Assert.Equal(@"(\w)(\d)", designer._panelRegularExpression.Text);
                    Assert.Equal("$2$1", designer._panelReplaceExpression.Text);
                    Assert.Equal("a1 b2", designer._panelInputText.Text);
                    Assert.Equal(RegexOptions.Singleline, designer._panelOptions.Options);
                    Assert.Equal("", designer._panelReplaceResults.Text);
                    Assert.Empty(Ui.Tree(designer._panelMatchResults, "tvResult").Nodes);
                    // Loading a rule is not an edit, so the designer must start clean.
                    Assert.False(designer.IsDirty);
                }
            });
        }

        [Fact]
        public void TestRuleShowsThisRunsMatchesAndReplacement()
        {
            Ui.Run(() =>
            {
                using (RuleDesignerExampleForm host = StartHost())
                {
                    panelRuleDesigner designer = host.Designer;
                    designer.RuleEdit(Rule("Swap"));
                    Press(designer, "Test");
                    // The result may arrive after Press returns, so the test waits for it; "a1 b2"
                    // becomes "1a 2b".
                    Ui.WaitFor(() => designer._panelReplaceResults.Text == "1a 2b");
                    // Each match node's text ends with a space.
                    Assert.Equal(new[] { "Match 'a1' ", "Match 'b2' " },
                        Ui.Tree(designer._panelMatchResults, "tvResult").Nodes.Cast<TreeNode>().Select(n => n.Text));

                    // A second run on "c3" gives "3c", which shows that tests read the panel's
                    // current text, not the rule's stored sample.
                    designer._panelInputText.Text = "c3";
                    Press(designer, "Test");
                    Ui.WaitFor(() => designer._panelReplaceResults.Text == "3c");
                }
            });
        }

        [Fact]
        public void SaveRuleCopiesEditsIntoTheRule()
        {
            Ui.Run(() =>
            {
                // Ui.Run rethrows any failure, so pressing Save with no rule loaded must finish
                // without an exception.
                using (panelRuleDesigner empty = new panelRuleDesigner())
                    Press(empty, "Save");

                using (RuleDesignerExampleForm host = StartHost())
                {
                    panelRuleDesigner designer = host.Designer;
                    FormatRule rule = Rule("Swap");
                    designer.RuleEdit(rule);
                    int saves = 0;
                    // The handler checks that the event passes back the loaded rule itself, and
                    // counts how often it is raised.
                    designer.RuleSave += (sender, saved) => { Assert.Same(rule, saved); saves++; };
                    // A save without edits must keep this ModifyDate, yet the count of 2 below
                    // shows RuleSave fired on this press too.
                    rule.ModifyDate = new DateTime(2000, 1, 1);
                    Press(designer, "Save");
                    Assert.Equal(new DateTime(2000, 1, 1), rule.ModifyDate);

                    Ui.Get<TextBox>(designer, "ctlTitle").Text = "Swap pairs";
                    designer._panelRegularExpression.Text = @"(\w)(\d+)";
                    CheckedListBox options = Ui.Get<CheckedListBox>(designer._panelOptions, "ctlOptionList");
                    // Ticking Multiline adds it to the Singleline already loaded, giving
                    // Singleline | Multiline in the saved rule.
                    options.SetItemChecked(options.Items.IndexOf("Multiline"), true);
                    designer._panelInputText.Text = "a12";
                    Press(designer, "Save");

                    Assert.Equal(2, saves);
                    Assert.Equal("Swap pairs", rule.Title);
                    Assert.Equal(@"(\w)(\d+)", rule.FindPattern);
                    Assert.Equal("$2$1", rule.ReplacePattern);
                    Assert.Equal(RegexOptions.Singleline | RegexOptions.Multiline, rule.ExpressionOptions);
                    Assert.Equal("a12", rule.SampleText);
                    // A save with real edits stamps ModifyDate with the current time; a one-minute
                    // margin allows for slow runs.
                    Assert.True(DateTime.Now - rule.ModifyDate < TimeSpan.FromMinutes(1));
                }
            });
        }

        [Fact]
        public void SwitchingRulesAsksToSaveEdits()
        {
            Ui.Run(() =>
            {
                using (RuleDesignerExampleForm host = StartHost())
                {
                    panelRuleDesigner designer = host.Designer;
                    FormatRule first = Rule("First"), second = Rule("Second");
                    designer.RuleEdit(first);
                    Ui.Get<TextBox>(designer, "ctlTitle").Text = "First edited";
                    // The answer is set up before RuleEdit, because the message box it opens
                    // blocks until answered.
                    Func<string> message = Ui.AnswerMessage(DialogResult.Yes);
                    designer.RuleEdit(second);
                    Assert.Equal("Do you want to save changes to this Rule?", message());
                    // Answering Yes copies the edited title into the first rule before the second
                    // one loads.
                    Assert.Equal("First edited", first.Title);

                    designer._panelRegularExpression.Text = "discarded";
                    // Answering No drops the pattern edit, so the second rule keeps its pattern
                    // and the designer shows the first rule as saved.
                    Ui.AnswerMessage(DialogResult.No);
                    designer.RuleEdit(first);
                    Assert.Equal(@"(\w)(\d)", second.FindPattern);
                    Assert.Equal("First edited", Ui.Get<TextBox>(designer, "ctlTitle").Text);
                    Assert.Equal(@"(\w)(\d)", designer._panelRegularExpression.Text);
                }
            });
        }

        [Fact]
        public void DoubleClickingALanguageElementInsertsIt()
        {
            Ui.Run(() =>
            {
                using (RuleDesignerExampleForm host = StartHost())
                {
                    panelRuleDesigner designer = host.Designer;
                    FormatRule rule = Rule("Empty");
                    // With an empty pattern, the inserted element becomes the whole expression
                    // text.
                    rule.FindPattern = "";
                    designer.RuleEdit(rule);
                    Assert.False(designer.IsDirty);
                    TreeView tree = Ui.Tree(designer._panelLanguageElements, "ctlLangElementTreeView");
                    // The first element under Anchors is expected to insert "^".
                    tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Anchors").Nodes[0];
                    // The protected OnDoubleClick is invoked to raise DoubleClick as a user would.
                    typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { EventArgs.Empty });
                    Assert.Equal("^", designer._panelRegularExpression.Text);
                    Assert.True(designer.IsDirty);
                }
            });
        }

        [Fact]
        public void FormatRuleCompilesItsPatternAndUnescapesItsReplacement()
        {
            FormatRule rule = Rule("Swap");
            Regex first = rule.RegularExpression;
            // While the pattern and options are unchanged, RegularExpression returns the same
            // cached instance.
            Assert.Same(first, rule.RegularExpression);
            // Compiled is added to the options the rule stores.
            Assert.Equal(RegexOptions.Singleline | RegexOptions.Compiled, first.Options);

            // Changing the options or the pattern builds a new Regex; with IgnoreCase, "A1"
            // matches.
            rule.ExpressionOptions = RegexOptions.IgnoreCase;
            Assert.True(rule.RegularExpression.IsMatch("A1"));
            rule.FindPattern = "x";
            Assert.Equal("x", rule.RegularExpression.ToString());

            // The escapes \t and \n turn into a real tab and newline; a null pattern gives an
            // empty string.
            rule.ReplacePattern = @"a\tb\n";
            Assert.Equal("a\tb\n", rule.ReplacePatternUnescaped);
            rule.ReplacePattern = null;
            Assert.Equal("", rule.ReplacePatternUnescaped);
        }

        [Fact]
        public void LayoutFileKeepsTheShownPanels()
        {
            // Ui makes Folder the current directory, so the layout file is expected there.
            string file = Path.Combine(Ui.Folder, "RegExDesignerWindowLayout.config");
            Ui.Run(() =>
            {
                // Deleting the file first means the text read below can only come from this host
                // closing.
                File.Delete(file);
                StartHost().Close();
                Assert.Contains("<Content Name=\"Match Results\" Visible=\"true\" />", File.ReadAllText(file));

                using (Form host = new Form())
                {
                    // A bare designer in a plain Form must still dock its panels, each placed
                    // three parents below a tabbed window.
                    panelRuleDesigner designer = new panelRuleDesigner();
                    host.Controls.Add(designer);
                    host.Show();
                    Application.DoEvents();
                    Assert.IsType<Crownwood.Magic.Docking.WindowContentTabbed>(designer._panelMatchResults.Parent.Parent.Parent);
                    Assert.IsType<Crownwood.Magic.Docking.WindowContentTabbed>(designer._panelLanguageElements.Parent.Parent.Parent);
                }
                // Removing the file keeps its layout from reaching later tests.
                File.Delete(file);
            });
        }
    }
}
