/*
 * Runs a regular expression against the stored input text on a worker thread and shows every
 * match, group and capture as a tree whose nodes record where they sit in that text.
 * DisplayResults compiles the pattern on the calling thread, raises MatchStarted and starts
 * ExecuteRegex. The worker times the matching, can also build a replacement result, and sends each
 * tree change to the UI thread through small helpers that re-post themselves with BeginInvoke.
 * Posted calls run in the order they were posted, so the tree is hidden and cleared first, then
 * filled, then shown. Selecting a node raises ResultSelected with that node's start and length,
 * and CancelMatch aborts the worker and resets the tree.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;

namespace Zalnomex.Decipher.GUI
{
    internal class panelMatchResults : Zalnomex.Decipher.GUI.RuleDesignerWindow 
    {
        System.Windows.Forms.TreeView tvResult;
        System.Windows.Forms.Label lblRunInfo;
        System.Windows.Forms.ImageList ilTreeView;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuItem mitmExpandAllMatches;
        private System.Windows.Forms.MenuItem mitmExpandAllCaptures;
        private System.Windows.Forms.MenuItem mitmCollapseAllMatches;
        private System.Windows.Forms.ContextMenu ctlTreeMenu;

        /// <summary>
        /// Indexes into ilTreeView, one for each kind of node: 0 for matches, 1 for groups that
        /// took part in the match, 2 for groups that did not, and 3 for captures.
        /// </summary>
        private const int IMAGE_MATCH = 0;
        private const int IMAGE_GROUPFOUND = 1;
        private const int IMAGE_GROUPNOTFOUND = 2;
        private const int IMAGE_CAPTURE = 3;
        /// <summary>
        /// Each delegate matches the signature of the helper it re-posts through BeginInvoke, so a
        /// call made on the worker thread runs again on the UI thread.
        /// </summary>
        private delegate void SingleNodeDelegate(TreeNode nodeNew);
        private delegate void SingleStringParamDelegate(string text);
        private delegate void AddSubNodeDelegate(TreeNode parentNode, TreeNode childNode);
        private delegate void ShowTreeViewDelegate();
        protected enum MatchLocationType
        {
            Unknown = 0,
            Match,
            Group,
            Capture
        }
        /// <summary>
        /// Stored in each TreeNode.Tag. Start and Length are character offsets into _InputText, and
        /// tvResult_AfterSelect reads them back.
        /// </summary>
        private struct MatchLocation
        {
            public MatchLocationType NodeType;
            public int Start;
            public int Length;
        }
        /// <summary>
        /// MatchStarted is raised on the thread that calls DisplayResults. MatchFinished is raised
        /// on the worker thread, or on the thread that calls CancelMatch, so a handler that touches
        /// controls must marshal the call itself.
        /// </summary>
        public event System.EventHandler MatchStarted;
        public event System.EventHandler MatchFinished;
        internal event Zalnomex.Decipher.GUI.ResultSelectedEventHandler ResultSelected;
        /// <summary>
        /// Read only when DisplayResults builds a new Regex, so a change affects the next run and
        /// not one already in progress.
        /// </summary>
        private System.Text.RegularExpressions.RegexOptions _optRegex;
        private string _replaceExpression;
        private string _replaceResultLast;
        private string _InputText = string.Empty; // Defaults blank
        /// <summary>
        /// Reference to the Regular Expression Object
        /// </summary>
        private System.Text.RegularExpressions.Regex _regex;
        /// <summary>
        /// Set to true in the worker's finally block, which lets CancelMatch tell whether
        /// MatchFinished has already been raised.
        /// </summary>
        private System.Threading.Thread _RunRegexThread;
        private bool _RunRegexFinished;

        public panelMatchResults()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Reads only the Hours, Minutes, Seconds and Milliseconds components and leaves out any
        /// that are zero. For example, 62.5 seconds gives "1 min 2 sec 500 ms".
        /// </summary>
        private string GetTimeSpanDescription(TimeSpan span)
        {
            string sDesc = string.Empty;
            if (span.Hours > 0)
            {
                sDesc = sDesc + span.Hours + " hrs ";
            }
            if (span.Minutes > 0)
            {
                sDesc = sDesc + span.Minutes + " min ";
            }
            if (span.Seconds > 0)
            {
                sDesc = sDesc + span.Seconds + " sec ";
            }
            // Whole seconds with no remaining milliseconds, for example 2000 ms, give "2 sec" with
            // no ms part; a span under one millisecond gives "0 ms".
            if ((span.Milliseconds > 0) || (span.TotalMilliseconds < 1))
            {
                sDesc = sDesc + span.Milliseconds + " ms";
            }
            // Trim removes the space left after the last unit when no ms part follows, for example
            // "2 sec " becomes "2 sec".
            return sDesc.Trim();
        }

        /// <summary>
        /// Holds the text that is searched. The setter only stores the value and never passes it to
        /// the base Text.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public override string Text 
        {
            get { return _InputText; }
            set { _InputText = value; }
        }

        public System.Text.RegularExpressions.RegexOptions RegExOpt
        {
            get {return _optRegex;}
            set { _optRegex = value; }
        }

        /// <summary>
        /// Returns empty while unset. The worker reads the field directly.
        /// </summary>
        public string ReplaceExpression
        {
            get 
            {
                if (_replaceExpression == null)
                {
                    return string.Empty;
                }
                return _replaceExpression;
            }
            set { _replaceExpression = value; }
        }

        public string ReplaceResultLast
        {
            get
            {
                if (_replaceResultLast == null)
                {
                    return string.Empty;
                }
                return _replaceResultLast;
            }
        }

        /// <summary>
        /// Clear the Tree and add a new node with the passed text.
        /// </summary>
        /// <param name="text"></param>
        public void ClearResults(string text)
        {
            // The worker can call this method. When it is not on the UI thread it posts itself and
            // returns, so the code below runs only on the UI thread.
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new SingleStringParamDelegate(ClearResults), new object[] { text });
                return;
            }
            tvResult.Visible = false;
            tvResult.Nodes.Clear();
            TreeNode node = new TreeNode (text);
            node.SelectedImageIndex = IMAGE_MATCH;
            node.ImageIndex = IMAGE_MATCH;
            tvResult.Nodes.Add(node);
            tvResult.Visible = true;
            // Resumes the layout that a cancelled run's HideTreeView left suspended.
            tvResult.ResumeLayout(true);
        }

        /// <summary>
        /// Returns false, with a warning box, when the pattern is empty or fails to compile.
        /// Returns true as soon as the worker has started, before any result exists.
        /// </summary>
        public bool DisplayResults(string regularExpressionText)
        {
            // Was there anything to match?
            if (regularExpressionText.Length <= 0)
            {
                MessageBox.Show(this, "Enter a Regular Expression before matching.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            try
            {
                // An ArgumentException here means the pattern or the option combination is
                // invalid, and only its message is shown. Any other exception is shown in full.
                _regex = new Regex(regularExpressionText, _optRegex);
            }
            catch (ArgumentException err)
            {
                MessageBox.Show(this, "Error in Regular Expression" + Environment.NewLine + Environment.NewLine + err.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.ToString(), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Matching runs on its own thread so a slow pattern does not freeze the window.
            // MatchStarted fires before the thread starts, so it always precedes MatchFinished.
            _RunRegexThread = new Thread(new ThreadStart(ExecuteRegex));
            // Cleared before the thread starts, so the worker's finally block is the only place
            // that sets it to true.
            _RunRegexFinished = false;
            if (MatchStarted != null)
            {
                MatchStarted(this, EventArgs.Empty);
            }
            _RunRegexThread.Start();
            return true;
        }

        /// <summary>
        /// Runs on the worker thread and must touch controls only through the posting helpers.
        /// Reading Count forces the whole MatchCollection to be evaluated, so the measured span
        /// covers finding every match.
        /// </summary>
        private void ExecuteRegex()
        {
            try
            {
                // Maps a group's index in m.Groups to its group number, so GroupNameFromNumber can
                // label it. For (?<y>\d+)-(\d+) the numbers are 0, 1, 2 and the labels are "1" and
                // "y".
                int[] groupNumbers = _regex.GetGroupNumbers();
                DateTime dtStart = DateTime.Now;
                MatchCollection matches = _regex.Matches(this._InputText);
                int nMatches = matches.Count;
                TimeSpan span = DateTime.Now.Subtract(dtStart);
                // The replacement runs after the timing, so it is not included in the displayed
                // time. Unescape turns escapes such as \n or \t in the replace text into real
                // characters before Replace expands references such as $1.
                if (_replaceExpression != string.Empty)
                {
                    try
                    {
                       string unescaped = Regex.Unescape(_replaceExpression);
                       _replaceResultLast = _regex.Replace(this._InputText, unescaped);
                    }
                    // Only a bad replace expression is reported; a cancel's ThreadAbortException
                    // passes on.
                    catch (ArgumentException err)
                    {
                       MessageBox.Show(this, "Invalid Replace Expression" + "\n\n" + err.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    _replaceResultLast = string.Empty;
                }
                // No match leaves a single "No Matches" node and the timing. The return still runs
                // the finally block, so MatchFinished is raised.
                if (nMatches < 1)
                {
                    ClearResults("No Matches");
                    SetRunInfo("Execute: " + GetTimeSpanDescription(span));
                    return;
                }
                // Posted before any node so that, in the queue, the clear runs ahead of every node
                // the loop adds.
                HideTreeView();

                SetRunInfo("Execute: " + GetTimeSpanDescription(span));
                foreach (Match m in matches)
                    {
                    TreeNode nodeMatch = new TreeNode("Match '" + m.Value + "' " + ((m.Success == true) ? "" : "not found"));
                    nodeMatch.ImageIndex = IMAGE_MATCH;
                    nodeMatch.SelectedImageIndex = IMAGE_MATCH;
                    // The tag lets selecting a match highlight its span in the input.
                    MatchLocation locMatch = new MatchLocation();
                    locMatch.NodeType = MatchLocationType.Match;
                    locMatch.Start = m.Index;
                    locMatch.Length = m.Length;
                    nodeMatch.Tag = locMatch;
                    AddResultsNode(nodeMatch);
                    // Starts at 1 because group 0 is the whole match, which nodeMatch already
                    // shows.
                    for (int i=1; i < m.Groups.Count; i++)
                    {
                    Group g = m.Groups[i];
                    TreeNode nodeGroup = new TreeNode("Group '" + _regex.GroupNameFromNumber(groupNumbers[i]) + "'");
                    // A group that did not take part gets no Tag, so selecting it reports start 0
                    // and length 0.
                    if (g.Success == true)
                    {
                        nodeGroup.Text += ": '" + g.Value + "'";
                        nodeGroup.ImageIndex = IMAGE_GROUPFOUND;
                        nodeGroup.SelectedImageIndex = IMAGE_GROUPFOUND;
                        MatchLocation locGroup = new MatchLocation();
                        locGroup.NodeType = MatchLocationType.Group;
                        locGroup.Start = g.Index;
                        locGroup.Length = g.Length;
                        nodeGroup.Tag = locGroup;
                    }
                    else
                    {
                        nodeGroup.Text += " not found";
                        nodeGroup.ImageIndex = IMAGE_GROUPNOTFOUND;
                        nodeGroup.SelectedImageIndex = IMAGE_GROUPNOTFOUND;
                    }
                    AddSubNode(nodeMatch, nodeGroup);
                    // A group repeated by a quantifier has one capture per repetition. For (\w)+
                    // on "abc", the captures are a, b and c at positions 0, 1 and 2, each of
                    // length 1, and the group's own value is "c".
                    for (int c=0; c < g.Captures.Count; c++)
                    {
                        Capture cap = g.Captures[c];
                        TreeNode nodeCapture = new TreeNode("Capture '" + cap.Value + "' at pos "  + cap.Index + " len " + cap.Length);
                        nodeCapture.ImageIndex = IMAGE_CAPTURE;
                        nodeCapture.SelectedImageIndex = IMAGE_CAPTURE;
                        MatchLocation loc = new MatchLocation();
                        loc.NodeType = MatchLocationType.Capture;
                        loc.Start = cap.Index;
                        loc.Length = cap.Length;
                        nodeCapture.Tag = loc;
                        AddSubNode(nodeGroup, nodeCapture);
                    }
                    // Only groups with several captures open automatically. Match nodes always
                    // open, which shows their groups.
                    if (g.Captures.Count > 1)
                    {
                        ExpandNode(nodeGroup);
                    }
                    }
                    ExpandNode(nodeMatch);
                }
                // Posted last, so it runs after every node and expansion queued above.
                ShowTreeView();
            }
            finally
            {
                // Runs on a normal finish, on the early return and on any exception, including an
                // abort raised inside the try.
                _RunRegexFinished = true;
                if (MatchFinished != null)
                {
                    MatchFinished(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// SetRunInfo, AddResultsNode, ExpandNode and AddSubNode all follow the same pattern.
        /// Called off the UI thread, each posts itself and returns. On the UI thread, each does its
        /// one change.
        /// </summary>
        private void SetRunInfo(string text)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new SingleStringParamDelegate(SetRunInfo), new object[] {text});
                return;
            }
            lblRunInfo.Text = text;
        }

        private void AddResultsNode(TreeNode nodeNew)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new SingleNodeDelegate(AddResultsNode), new object[] {nodeNew});
                return;
            }
            tvResult.Nodes.Add(nodeNew);
        }

        /// <summary>
        /// Called after the node's children have been posted, so the node opens with its children
        /// in place.
        /// </summary>
        private void ExpandNode(TreeNode nodeToExpand)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new SingleNodeDelegate(ExpandNode), new object[] {nodeToExpand});
                return;
            }
            nodeToExpand.Expand();
        }

        private void AddSubNode(TreeNode parentNode, TreeNode childNode)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new AddSubNodeDelegate(AddSubNode), new object[] {parentNode, childNode});
                return;
            }
            parentNode.Nodes.Add(childNode);
        }

        /// <summary>
        /// Posted before any node is added. Layout stays suspended until ShowTreeView resumes it
        /// once every node has been queued.
        /// </summary>
        private void HideTreeView()
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new ShowTreeViewDelegate(HideTreeView), new object[] {});
                return;
            }
            tvResult.SuspendLayout();
            tvResult.Visible = false;
            tvResult.Nodes.Clear();
        }

        /// <summary>
        /// Setting SelectedNode raises AfterSelect, so the first match is reported through
        /// ResultSelected as soon as the tree is shown.
        /// </summary>
        private void ShowTreeView()
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new ShowTreeViewDelegate(ShowTreeView), new object[] {});
                return;
            }
            if (tvResult.Nodes.Count > 0)
            {
                tvResult.SelectedNode = tvResult.Nodes[0];
            }
            tvResult.ResumeLayout(true);
            tvResult.Visible = true;
        }

        /// <summary>
        /// Aborting stops the worker mid-match. Once it has ended, the reset to a single message
        /// node is queued behind every tree call the worker posted.
        /// </summary>
        public void CancelMatch()
        {
            // Does nothing if the worker has already ended. Join waits until the aborted thread
            // has run its finally block.
            if (_RunRegexThread.IsAlive)
            {
               _RunRegexThread.Abort();
               _RunRegexThread.Join();
               // A worker aborted before it entered its try never raised MatchFinished.
               if (!_RunRegexFinished && MatchFinished != null)
               {
                   MatchFinished(this, EventArgs.Empty);
               }
               this.BeginInvoke(new SingleStringParamDelegate(ClearResults), new object[] {"Match Cancelled"});
            }
        }

        /// <summary>
        /// Wraps the span in ResultSelectedEventArgs. Derived classes can override this method to
        /// change or add to how selection is reported.
        /// </summary>
        protected virtual void OnResultSelected(int selectStart, int selectLen)
        {
            if (ResultSelected != null)
            {
               Zalnomex.Decipher.GUI.ResultSelectedEventArgs e = new Zalnomex.Decipher.GUI.ResultSelectedEventArgs(selectStart, selectLen);
               ResultSelected(this, e);
            }
        }

        /// <summary>
        /// Message nodes and groups that did not take part have no Tag and report 0, 0. Every other
        /// node unboxes its MatchLocation.
        /// </summary>
        private void tvResult_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (tvResult.SelectedNode.Tag == null)
            {
               OnResultSelected(0, 0);
            }
            else
            {
               MatchLocation locMatch = (MatchLocation)tvResult.SelectedNode.Tag;
               if (tvResult.SelectedNode == null)
               {
                  OnResultSelected(0, 0);
               }
               else
               {
                  OnResultSelected(locMatch.Start, locMatch.Length);
               }
            }
        }

        /// <summary>
        /// Subscribes to the new parent's RuleLoad whenever the parent window is set.
        /// </summary>
        protected override void OnParentWindowChanged()
        {
            if (_parentWindow != null)
            {
                _parentWindow.RuleLoad += new RuleLoadEventHandler(Parent_RuleLoad);
            }
        }

        /// <summary>
        /// Any rule load empties the tree. The loaded rule itself is not used.
        /// </summary>
        private void Parent_RuleLoad(object sender, Zalnomex.Decipher.Engine.FormatRule ruleLoaded) 
        {
            tvResult.Nodes.Clear();
        }

        /// <summary>
        /// Collapsing everything and then opening only the top-level nodes shows groups while
        /// hiding captures.
        /// </summary>
        private void mitmExpandAllMatches_Click(object sender, System.EventArgs e)
        {
            tvResult.CollapseAll();
            foreach (TreeNode nodeP in tvResult.Nodes)
            {
                nodeP.Expand();
            }
        }

        private void mitmExpandAllCaptures_Click(object sender, System.EventArgs e)
        {
            tvResult.ExpandAll();
        }

        private void mitmCollapseAllMatches_Click(object sender, System.EventArgs e)
        {
            tvResult.CollapseAll();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(panelMatchResults));
            this.tvResult = new System.Windows.Forms.TreeView();
            this.ctlTreeMenu = new System.Windows.Forms.ContextMenu();
            this.mitmExpandAllMatches = new System.Windows.Forms.MenuItem();
            this.mitmExpandAllCaptures = new System.Windows.Forms.MenuItem();
            this.mitmCollapseAllMatches = new System.Windows.Forms.MenuItem();
            this.ilTreeView = new System.Windows.Forms.ImageList(this.components);
            this.lblRunInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tvResult
            // 
            this.tvResult.ContextMenu = this.ctlTreeMenu;
            this.tvResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvResult.ImageIndex = 1;
            this.tvResult.ImageList = this.ilTreeView;
            this.tvResult.Location = new System.Drawing.Point(0, 0);
            this.tvResult.Name = "tvResult";
            this.tvResult.Size = new System.Drawing.Size(320, 273);
            this.tvResult.TabIndex = 14;
            this.tvResult.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvResult_AfterSelect);
            // 
            // ctlTreeMenu
            // 
            this.ctlTreeMenu.MenuItems.AddRange(
               new MenuItem[] {this.mitmCollapseAllMatches, this.mitmExpandAllMatches, this.mitmExpandAllCaptures});
            // 
            // mitmExpandAllMatches
            // 
            this.mitmExpandAllMatches.Index = 1;
            this.mitmExpandAllMatches.Text = "Show Groups";
            this.mitmExpandAllMatches.Click += new System.EventHandler(this.mitmExpandAllMatches_Click);
            // 
            // mitmExpandAllCaptures
            // 
            this.mitmExpandAllCaptures.Index = 2;
            this.mitmExpandAllCaptures.Text = "Show Captures";
            this.mitmExpandAllCaptures.Click += new System.EventHandler(this.mitmExpandAllCaptures_Click);
            // 
            // mitmCollapseAllMatches
            // 
            this.mitmCollapseAllMatches.Index = 0;
            this.mitmCollapseAllMatches.Text = "Show Matches";
            this.mitmCollapseAllMatches.Click += new System.EventHandler(this.mitmCollapseAllMatches_Click);
            // 
            // ilTreeView
            // 
            this.ilTreeView.ImageSize = new System.Drawing.Size(16, 16);
            this.ilTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTreeView.ImageStream")));
            this.ilTreeView.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // lblRunInfo
            // 
            this.lblRunInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblRunInfo.Location = new System.Drawing.Point(0, 273);
            this.lblRunInfo.Name = "lblRunInfo";
            this.lblRunInfo.Size = new System.Drawing.Size(320, 16);
            this.lblRunInfo.TabIndex = 15;
            // 
            // panelMatchResults
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                         this.tvResult,
                                                                         this.lblRunInfo});
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "panelMatchResults";
            this.Size = new System.Drawing.Size(320, 289);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Disposing the container also disposes the image list it owns.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
               if (components != null) 
               {
                  components.Dispose();
               } 
            }
            base.Dispose( disposing );
        }
    }
    /// <summary>
    /// Carries the selected span, as a start offset and length into the searched text. The
    /// parameterless constructor leaves both at 0.
    /// </summary>
    internal class ResultSelectedEventArgs : System.EventArgs
    {
        private int _selectionStart;
        private int _selectionLength;

        public ResultSelectedEventArgs() {}

        public ResultSelectedEventArgs(int selectionStart, int selectionLength)
        {
            _selectionStart = selectionStart;
            _selectionLength = selectionLength;
        }

        public int SelectionStart
        {
            get { return _selectionStart; }
        }

        public int SelectionLength
        {
            get { return _selectionLength; }
        }
    }
}
