/*
 * Exercises the main regex designer window end to end. Each test runs its body through Ui.Run and
 * works on a form from Ui.Start, clicking named menu items, setting panel texts and options, and
 * asserting on the result tree, the replace results, message texts and dialog state. Matching runs
 * in the background, so tests wait for the Test button to be enabled again before they read
 * results. The last test deletes the window configuration file before and after it runs, because
 * layout and the last expression carry over from one start of the form to the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace Zalnomex.Decipher.GUI.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Unnamed groups are numbered before named ones, so (\d) is group 1, (x) is group 2 and
        /// letter comes last. In "a1 b22" the second match is b22 at position 3. Group 1 keeps both
        /// digit captures, at positions 4 and 5, and takes its value '2' from the last one. Group 2
        /// is not found because the (x) branch never ran. Group nodes are sorted before the
        /// comparison, so their tree order is not checked.
        /// </summary>
        [Fact]
        public void MatchListsMatchesGroupsAndCapturesAndFillsReplaceResults()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    form._panelInputText.Text = "a1 b22";
                    form._panelRegularExpression.Text = @"(?<letter>[a-z])(\d)+|(x)";
                    form._panelReplaceExpression.Text = @"${letter}\t";
                    Ui.Click(form, "mitmExpression_Match");
                    // Right after the click, Cancel is enabled and Match is disabled while the
                    // match runs. The two swap back once the run finishes.
                    Assert.True(Ui.Get<ToolBarButton>(form, "tbbCancel").Enabled);
                    Assert.False(Ui.Get<MenuItem>(form, "mitmExpression_Match").Enabled);
                    Ui.WaitFor(() => Ui.Get<ToolBarButton>(form, "tbbTestRegex").Enabled);
                    Assert.False(Ui.Get<MenuItem>(form, "mitmExpression_Cancel").Enabled);

                    TreeView tree = Ui.Tree(form._panelMatchResults, "tvResult");
                    Assert.Equal(new[] { "Match 'a1' ", "Match 'b22' " }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    TreeNode second = tree.Nodes[1];
                    Assert.Equal(new[] { "Group '1': '2'", "Group '2' not found", "Group 'letter': 'b'" },
                        second.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
                    TreeNode digits = second.Nodes.Cast<TreeNode>().First(n => n.Text == "Group '1': '2'");
                    Assert.Equal(new[] { "Capture '2' at pos 4 len 1", "Capture '2' at pos 5 len 1" }, digits.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Matches(@"^Execute: (\d+ (hrs|min|sec|ms) ?)+$", Ui.Get<Label>(form._panelMatchResults, "lblRunInfo").Text);
                    // The \t in the replacement comes out as a tab character, and the space
                    // between the matches is kept. So "a1 b22" becomes "a", tab, space, "b", tab.
                    Assert.Equal("a\t b\t", form._panelReplaceResults.Text);
                }
            });
        }

        [Fact]
        public void MatchReportsEmptyAndInvalidPatternsAndNoMatches()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    // An empty pattern and the unbalanced "(a" are both refused with a message
                    // instead of a result.
                    Func<string> message = Ui.AnswerMessage(DialogResult.OK);
                    Ui.Match(form, "abc", "");
                    Assert.Equal("Enter a Regular Expression before matching.", message());

                    message = Ui.AnswerMessage(DialogResult.OK);
                    Ui.Match(form, "abc", "(a");
                    Assert.StartsWith("Error in Regular Expression", message());

                    // Replacing "(b)" with "<$1>" in "abc" wraps the matched b, giving "a<b>c".
                    // With no match the replace result is the input unchanged. With no replace
                    // expression it is empty, not the input.
                    Ui.Match(form, "abc", "(b)", "<$1>");
                    Assert.Equal("a<b>c", form._panelReplaceResults.Text);
                    Assert.Equal(new[] { "No Matches" }, Ui.Match(form, "xyz", "(b)", "<$1>"));
                    Assert.Equal("xyz", form._panelReplaceResults.Text);
                    Assert.Matches(@"^Execute: (\d+ (hrs|min|sec|ms) ?)+$", Ui.Get<Label>(form._panelMatchResults, "lblRunInfo").Text);
                    Ui.Match(form, "abc", "b");
                    Assert.Equal("", form._panelReplaceResults.Text);
                }
            });
        }

        [Fact]
        public void OptionsPanelFlagsChangeTheNextMatch()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    // The options list offers neither None nor Compiled. IgnoreCase starts
                    // checked, so "a" finds "A" once. After IgnoreCase is swapped for Multiline,
                    // the options are exactly Multiline and "A" no longer matches. ^b matches the
                    // b after the newline in "a\nb" because ^ then also matches at each line
                    // start.
                    CheckedListBox list = Ui.Get<CheckedListBox>(form._panelOptions, "ctlOptionList");
                    Assert.DoesNotContain("None", list.Items.Cast<string>());
                    Assert.DoesNotContain("Compiled", list.Items.Cast<string>());
                    Assert.Single(Ui.Match(form, "A", "a"));

                    list.SetItemChecked(list.Items.IndexOf("IgnoreCase"), false);
                    list.SetItemChecked(list.Items.IndexOf("Multiline"), true);
                    Assert.Equal(RegexOptions.Multiline, form._panelOptions.Options);
                    Assert.Equal(new[] { "No Matches" }, Ui.Match(form, "A", "a"));
                    Assert.Equal(new[] { "Match 'b' " }, Ui.Match(form, "a\nb", "^b"));
                }
            });
        }

        [Fact]
        public void SelectingAResultSelectsItsSpanInTheInput()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    // In "xx ab12" the only match is "ab12" at position 3, and the first node
                    // under its second child is the digit capture "12" at position 5. Selecting a
                    // result node selects the same span in the input box.
                    Ui.Match(form, "xx ab12", @"([a-z]+)(\d+)");
                    TextBox input = Ui.Get<TextBox>(form._panelInputText, "ctlInput");
                    TreeView tree = Ui.Tree(form._panelMatchResults, "tvResult");
                    tree.SelectedNode = tree.Nodes[0].Nodes[1].Nodes[0];
                    Assert.Equal("12", input.SelectedText);
                    tree.SelectedNode = tree.Nodes[0];
                    Assert.Equal("ab12", input.SelectedText);
                }
            });
        }

        [Fact]
        public void TreeMenuShowsMatchesGroupsOrCaptures()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    Ui.Match(form, "ab", "(a)(b)");
                    TreeNode match = Ui.Tree(form._panelMatchResults, "tvResult").Nodes[0];
                    // Expand all matches opens the match nodes but leaves their group nodes shut.
                    // Expand all captures opens the group nodes as well.
                    Ui.Get<MenuItem>(form._panelMatchResults, "mitmCollapseAllMatches").PerformClick();
                    Assert.False(match.IsExpanded);
                    Ui.Get<MenuItem>(form._panelMatchResults, "mitmExpandAllMatches").PerformClick();
                    Assert.True(match.IsExpanded);
                    Assert.False(match.Nodes[0].IsExpanded);
                    Ui.Get<MenuItem>(form._panelMatchResults, "mitmExpandAllCaptures").PerformClick();
                    Assert.True(match.Nodes[0].IsExpanded);
                }
            });
        }

        [Fact]
        public void EscapeInAPanelCancelsALongMatch()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    // "(a+)+b" over forty a's with no b tries exponentially many ways to split the
                    // run before failing. The match is therefore still running when Escape
                    // arrives.
                    form._panelInputText.Text = new string('a', 40);
                    form._panelRegularExpression.Text = "(a+)+b";
                    Ui.Click(form, "mitmExpression_Match");
                    Application.DoEvents();
                    TextBox input = Ui.Get<TextBox>(form._panelInputText, "ctlInput");
                    // 0x100 is the Win32 key-down message. Invoking the protected
                    // ProcessKeyMessage through reflection sends Escape through the text box's own
                    // key handling, with no real keyboard input.
                    Message key = Message.Create(input.Handle, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero);
                    typeof(Control).GetMethod("ProcessKeyMessage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(input, new object[] { key });

                    TreeView tree = Ui.Tree(form._panelMatchResults, "tvResult");
                    // The wait needs both the Test button and a node in the tree, so it does not
                    // return before the cancelled run has written its result.
                    Ui.WaitFor(() => Ui.Get<ToolBarButton>(form, "tbbTestRegex").Enabled && tree.Nodes.Count > 0);
                    Assert.Equal("Match Cancelled", tree.Nodes.Cast<TreeNode>().Single().Text);
                    Assert.False(Ui.Get<ToolBarButton>(form, "tbbCancel").Enabled);
                    Assert.True(form._panelInputText.Enabled);

                    // Cancelled while the worker is still queueing result nodes.
                    form.DisplaySingleInstancePanel("Match Results");
                    // 500 lines of ten a's give 5000 matches of (a). Result nodes are still being
                    // queued when Cancel is clicked. The wait for the replace result to start with
                    // b shows the replacement has been computed, and the short sleep lets the
                    // queuing get under way.
                    form._panelInputText.Text = string.Join("\r\n", Enumerable.Repeat("aaaaaaaaaa", 500));
                    form._panelRegularExpression.Text = "(a)";
                    form._panelReplaceExpression.Text = "b";
                    Ui.Click(form, "mitmExpression_Match");
                    Ui.WaitFor(() => form._panelMatchResults.ReplaceResultLast.StartsWith("b"));
                    System.Threading.Thread.Sleep(20);
                    Ui.Click(form, "mitmExpression_Cancel");
                    Ui.WaitFor(() => Ui.Get<ToolBarButton>(form, "tbbTestRegex").Enabled && tree.Visible);
                    // Pumping messages twenty times lets any node additions queued before Cancel
                    // run. The tree must still hold the single Match Cancelled node and must end
                    // visible.
                    for (int i = 0; i < 20; i++)
                        Application.DoEvents();
                    Assert.Equal("Match Cancelled", tree.Nodes.Cast<TreeNode>().Single().Text);
                    Assert.True(tree.Visible);
                }
            });
        }

        [Fact]
        public void NewAsksBeforeClearing()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    // Options are first set away from the default, so the check after Yes shows
                    // they are reset to IgnoreCase. Answering No keeps the expression, which is
                    // not empty on a fresh start, and keeps the options. Answering Yes clears the
                    // four text panels and leaves a No Matches node in the result tree.
                    form._panelOptions.Options = RegexOptions.Multiline;
                    Func<string> message = Ui.AnswerMessage(DialogResult.No);
                    Ui.Click(form, "mitmExpression_New");
                    Assert.Equal("Are you sure you want to clear the Regular Expression?", message());
                    Assert.NotEqual("", form._panelRegularExpression.Text);
                    Assert.Equal(RegexOptions.Multiline, form._panelOptions.Options);

                    Ui.AnswerMessage(DialogResult.Yes);
                    Ui.Click(form, "mitmExpression_New");
                    Assert.Equal("", form._panelInputText.Text + form._panelRegularExpression.Text + form._panelReplaceExpression.Text + form._panelReplaceResults.Text);
                    Assert.Equal(RegexOptions.IgnoreCase, form._panelOptions.Options);
                    Assert.Equal("No Matches", Ui.Tree(form._panelMatchResults, "tvResult").Nodes[0].Text);
                }
            });
        }

        [Fact]
        public void SaveAsAndOpenKeepPatternReplacementAndOptions()
        {
            // other.txt holds XML that is not a saved rule and is used for the last step.
            string file = Path.Combine(Ui.Folder, "saved.regex");
            string other = Path.Combine(Ui.Folder, "other.txt");
            File.WriteAllText(other, "<html/>");
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    form._panelRegularExpression.Text = "(a)";
                    form._panelReplaceExpression.Text = "<$1>";
                    form._panelOptions.Options = RegexOptions.Multiline | RegexOptions.Singleline;
                    Ui.AnswerFile(file);
                    Ui.Click(form, "mitmExpression_SaveAs");
                    Assert.Contains("<FindPattern>(a)</FindPattern>", File.ReadAllText(file));

                    form._panelRegularExpression.Text = "x";
                    form._panelReplaceExpression.Text = "y";
                    form._panelOptions.Options = RegexOptions.None;
                    form._panelInputText.Text = "input";
                    Ui.WhenShown(dialog => dialog.DialogResult = DialogResult.Cancel);
                    Ui.Click(form, "mitmExpression_Open");
                    Assert.Equal("x", form._panelRegularExpression.Text);

                    Ui.AnswerFile(file);
                    Ui.Click(form, "mitmExpression_Open");
                    Assert.Equal("(a)", form._panelRegularExpression.Text);
                    Assert.Equal("<$1>", form._panelReplaceExpression.Text);
                    Assert.Equal(RegexOptions.Multiline | RegexOptions.Singleline, form._panelOptions.Options);
                    // Opening restores pattern, replacement and options but leaves the input text
                    // as it was, so the input is not taken from the file. Cancelling the open
                    // dialog before that left the pattern untouched.
                    Assert.Equal("input", form._panelInputText.Text);

                    Ui.AnswerFile(other);
                    // Opening a file that is not a saved rule lets InvalidOperationException
                    // escape the click.
                    Assert.Throws<InvalidOperationException>(() => Ui.Click(form, "mitmExpression_Open"));
                }
            });
        }

        [Fact]
        public void LanguageElementsDescribeAndInsertElements()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    TreeView tree = Ui.Tree(form._panelLanguageElements, "ctlLangElementTreeView");
                    TextBox description = Ui.Get<TextBox>(form._panelLanguageElements, "ctlLangElementDescription");
                    // OnDoubleClick is protected, so it is invoked through reflection in place of
                    // a real double-click on the selected node.
                    MethodInfo doubleClick = typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic);
                    form._panelRegularExpression.Text = "ab";
                    TextBox expression = Ui.Get<TextBox>(form._panelRegularExpression, "ctlRegularExpression");

                    TreeNode group = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "Quantifiers");
                    tree.SelectedNode = group;
                    Assert.Equal("How many times the element before them must match.", description.Text);
                    // Double-clicking a group node such as Quantifiers inserts nothing.
                    doubleClick.Invoke(tree, new object[] { EventArgs.Empty });
                    Assert.Equal("ab", form._panelRegularExpression.Text);

                    // With the caret between a and b, double-clicking Exactly n {n} inserts {n} at
                    // the caret, giving a{n}b. The inserted text is left selected.
                    expression.Select(1, 0);
                    tree.SelectedNode = group.Nodes.Cast<TreeNode>().First(n => n.Text == "Exactly n {n}");
                    Assert.Equal("Matches the element before it exactly n times.", description.Text);
                    doubleClick.Invoke(tree, new object[] { EventArgs.Empty });
                    Assert.Equal("a{n}b", form._panelRegularExpression.Text);
                    Assert.Equal("{n}", expression.SelectedText);
                }
            });
        }

        [Fact]
        public void FindListsAndSelectsMatchesInTheFocusedTextBox()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    // With focus on the language elements tree rather than a text box, Find only
                    // shows a message.
                    Assert.True(Ui.Tree(form._panelLanguageElements, "ctlLangElementTreeView").Focus());
                    Func<string> message = Ui.AnswerMessage(DialogResult.OK);
                    Ui.Click(form, "mitmEdit_Find");
                    Assert.Equal("Select a Text box to search in.", message());

                    TextBox input = Ui.Get<TextBox>(form._panelInputText, "ctlInput");
                    input.Text = "One one ONE two";
                    input.Focus();
                    string title = null, found = null, selected = null, empty = null, bad = null, none = null, refilled = null;
                    bool fits = false;
                    int stopped = 0;
                    // Everything seen inside the dialog is stored in these locals and asserted
                    // after the Find click returns.
                    Ui.WhenShown(find =>
                    {
                        FindForm dialog = (FindForm)find;
                        title = dialog.Text;
                        fits = dialog.Width >= dialog.MinimumSize.Width && dialog.Height >= dialog.MinimumSize.Height;
                        Button findButton = Ui.Get<Button>(dialog, "btnFindNext");
                        ListView results = Ui.Get<ListView>(dialog, "ctlResultListView");

                        Func<string> answer = Ui.AnswerMessage(DialogResult.OK);
                        findButton.PerformClick();
                        empty = answer();

                        // Without MatchCase, "one" finds One, one and ONE in "One one ONE two".
                        // Selecting the second result selects "one" at position 4 of the input.
                        // With MatchCase only the lower-case one remains, so the count is 1.
                        dialog.FindText = "one";
                        findButton.PerformClick();
                        found = string.Join(",", results.Items.Cast<ListViewItem>().Select(i => i.Text));
                        results.Items[1].Selected = true;
                        selected = input.SelectionStart + ":" + input.SelectedText;

                        dialog.MatchCase = true;
                        findButton.PerformClick();
                        found += "|" + results.Items.Count;

                        // In regular expression mode, an unbalanced "(" gives an error message and
                        // t[wx]o finds two. "three" gives a no-matches message that quotes the
                        // pattern.
                        dialog.IsRegularExpression = true;
                        dialog.FindText = "(";
                        answer = Ui.AnswerMessage(DialogResult.OK);
                        findButton.PerformClick();
                        bad = answer();

                        dialog.FindText = "t[wx]o";
                        findButton.PerformClick();
                        found += "|" + string.Join(",", results.Items.Cast<ListViewItem>().Select(i => i.Text));

                        dialog.FindText = "three";
                        answer = Ui.AnswerMessage(DialogResult.OK);
                        findButton.PerformClick();
                        none = answer();

                        // Find again while a long list fills replaces that list; Cancel stops the fill.
                        input.Text = string.Concat(Enumerable.Repeat("ab ", 30));
                        // A forms timer ticks only while messages are pumped. Its tick during the
                        // first click therefore shows that filling the list pumps messages. Its
                        // own click, for "b", replaces the list, which ends with thirty b items,
                        // hence "b30".
                        dialog.FindText = "ab";
                        Timer again = new Timer { Interval = 50 };
                        again.Tick += (sender, e) => { again.Dispose(); dialog.FindText = "b"; findButton.PerformClick(); };
                        again.Start();
                        findButton.PerformClick();
                        again.Dispose();
                        refilled = string.Join(",", results.Items.Cast<ListViewItem>().Select(i => i.Text).Distinct()) + results.Items.Count;
                        Timer cancel = new Timer { Interval = 50 };
                        cancel.Tick += (sender, e) => { cancel.Dispose(); Ui.Get<Button>(dialog, "btnCancel").PerformClick(); };
                        cancel.Start();
                        findButton.PerformClick();
                        cancel.Dispose();
                        // Cancel during a fill of thirty results keeps a partial list, so the
                        // count lies between 1 and 29.
                        stopped = results.Items.Count;
                        // The moved location is expected back when the dialog opens again, along
                        // with the find text and both flags.
                        dialog.Location = new System.Drawing.Point(40, 50);
                        dialog.Close();
                    });
                    Ui.Click(form, "mitmEdit_Find");

                    Assert.Equal("Search in Input Text", title);
                    Assert.True(fits, "The first Find dialog is smaller than its MinimumSize.");
                    Assert.Equal("Enter some text to search for.", empty);
                    Assert.Equal("One,one,ONE|1|two", found);
                    Assert.Equal("4:one", selected);
                    Assert.StartsWith("Error in regular expression ", bad);
                    Assert.Equal("No matches found for the regular expression \"three\".", none);
                    Assert.Equal("b30", refilled);
                    Assert.InRange(stopped, 1, 29);

                    FindForm reopened = null;
                    Ui.WhenShown(find => { reopened = (FindForm)find; find.Close(); });
                    Ui.Click(form, "mitmEdit_Find");
                    Assert.Equal("b", reopened.FindText);
                    Assert.True(reopened.MatchCase && reopened.IsRegularExpression);
                    Assert.Equal(new System.Drawing.Point(40, 50), reopened.Location);
                }
            });
        }

        [Fact]
        public void ShowAllBringsBackEveryPanel()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    // Three parents up from the options panel is its docked window: the panel sits
                    // in a tab page, which sits in the window's tab control. Show All must make
                    // that window visible again after it is hidden.
                    Control window = form._panelOptions.Parent.Parent.Parent;
                    window.Hide();
                    Ui.Click(form, "mitmView_ShowAll");
                    Assert.True(window.Visible);
                }
            });
        }

        [Fact]
        public void AboutShowsProductNameAndVersion()
        {
            Ui.Run(() =>
            {
                using (frmMain form = Ui.Start())
                {
                    string product = null;
                    AboutForm about = null;
                    Ui.WhenShown(box =>
                    {
                        about = (AboutForm)box;
                        product = Ui.Get<Label>(box, "lblProductName").Text;
                        // Clicking OK closes the About box, so it is no longer visible once the
                        // menu click returns.
                        Ui.Get<Button>(box, "btnOK").PerformClick();
                    });
                    Ui.Click(form, "mitmHelp_About");
                    Assert.Equal("Regular Expression Designer 1.0.0", product);
                    Assert.False(about.Visible);
                }
            });
        }

        [Fact]
        public void LayoutAndLastExpressionAreKeptBetweenRuns()
        {
            Ui.Run(() =>
            {
                // The config file name is read from a private field of a fresh form. Deleting the
                // file makes the first start use the default layout and sample input.
                string file = Ui.Get<string>(new frmMain(), "_filenameWindowConfig");
                Assert.StartsWith(Ui.Folder, file);
                File.Delete(file);

                frmMain first = Ui.Start();
                Assert.StartsWith("http://www.sample-site.example/web/", first._panelInputText.Text);
                first.Location = new System.Drawing.Point(30, 40);
                first.Size = new System.Drawing.Size(700, 500);
                first._panelInputText.Text = "some input";
                first._panelRegularExpression.Text = "some (pattern)";
                first._panelReplaceExpression.Text = "$1";
                first._panelOptions.Options = RegexOptions.Multiline | RegexOptions.ECMAScript;
                Control window = first._panelOptions.Parent.Parent.Parent;
                window.Width = 250;
                // Exit disposes the form and writes the config file. The second start reads back
                // location, size, the three texts, the options and the docked window's width of
                // 250.
                Ui.Click(first, "mitmExpression_Exit");
                Assert.True(first.IsDisposed);
                Assert.True(File.Exists(file));

                using (frmMain second = Ui.Start())
                {
                    Assert.Equal(new System.Drawing.Point(30, 40), second.Location);
                    Assert.Equal(new System.Drawing.Size(700, 500), second.Size);
                    Assert.Equal("some input", second._panelInputText.Text);
                    Assert.Equal("some (pattern)", second._panelRegularExpression.Text);
                    Assert.Equal("$1", second._panelReplaceExpression.Text);
                    Assert.Equal(RegexOptions.Multiline | RegexOptions.ECMAScript, second._panelOptions.Options);
                    Assert.Equal(250, second._panelOptions.Parent.Parent.Parent.Width);
                }
                // Deleting the file again keeps this saved state from reaching other tests.
                File.Delete(file);
            });
        }
    }
}
