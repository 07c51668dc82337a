/*
 * Shows the RegexOptions flags as a checklist and keeps a flags value in step with it.
 * LoadOptionList rebuilds the list from _options and leaves out None and Compiled. Ticking an item
 * sets or clears that flag, marks the panel dirty and raises OptionsChanged with the new value.
 * When the parent window loads a rule, the options and hide settings are copied from the rule, the
 * list is rebuilt and the dirty flag is cleared.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Zalnomex.Decipher.GUI
{
    internal class panelOptions : RuleDesignerWindow
    {
        /// <summary>
        /// IgnoreCase starts set, so its item is checked when the panel is first built.
        /// </summary>
        private RegexOptions _options = RegexOptions.IgnoreCase;

        private System.Windows.Forms.CheckedListBox ctlOptionList;

        private System.ComponentModel.Container components = null;

        internal event OptionsChangedEventHandler OptionsChanged;

        /// <summary>
        /// Assigning a value rebuilds the checklist so the ticks match the new flags.
        /// </summary>
        public RegexOptions Options
        {
            get { return _options; }
            set
            {
               _options = value;
               LoadOptionList();
            }
        }

        private bool _HideStrings; // Defaults to False
        private bool _HideComments; // Defaults to False

        public bool HideComments
        {
            get { return _HideComments; }
            set { _HideComments = value; }
        }

        public bool HideStrings
        {
            get { return _HideStrings; }
            set { _HideStrings = value; }
        }

        public panelOptions()
        {
            InitializeComponent();
            LoadOptionList();
        }

        /// <summary>
        /// Passes the current flags, including any change just made by a tick.
        /// </summary>
        public void OnOptionsChanged()
        {
            if(OptionsChanged != null)
            {
               OptionsChanged(this, this._options);
            }
        }

        /// <summary>
        /// GetNames and GetValues list the enum in the same order, so name i pairs with value i.
        /// With _options = IgnoreCase | Multiline (3), Multiline gives 3 &amp; 2 = 2, which is
        /// nonzero and so checked, while Singleline gives 3 &amp; 16 = 0, which is unchecked.
        /// </summary>
        private void LoadOptionList()
        {
            String[] sOption; //holds names of all defined values
            Array oEnum; //holds IntValue of all defined values
            Boolean bResult;
            
            sOption = Enum.GetNames(typeof(RegexOptions));
            oEnum = Enum.GetValues(typeof(RegexOptions));

            ctlOptionList.Items.Clear();

            for (int i=0; i <= sOption.GetUpperBound(0); i++)
            {
               bResult = Convert.ToBoolean(this._options & (RegexOptions)oEnum.GetValue(i));
               if ((sOption[i] != "None") && (sOption[i] != "Compiled"))
               {
                  ctlOptionList.Items.Add(sOption[i],bResult);
               }
            }
        }

        /// <summary>
        /// Checked sets the flag with OR. Any other state, including Indeterminate, clears it with
        /// AND NOT, for example 3 &amp; ~2 = 1. Returns whether the flag is set afterwards.
        /// </summary>
        private bool SetRegexOption(RegexOptions option, CheckState SetChecked)
        {
            _IsDirty = true;
            if (SetChecked == CheckState.Checked)
            {
               _options |= option;
            }
            else
            {
               _options &= ~option;
            }
            return Convert.ToBoolean(_options & option);
        }

        /// <summary>
        /// ItemCheck fires before the box changes, so the new state is taken from e.NewValue and
        /// not from the list. A name with no case here changes nothing, but OptionsChanged is still
        /// raised.
        /// </summary>
        private void ctlOptionList_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            string sItemName = ctlOptionList.Items[e.Index].ToString();
            sItemName.Replace(" ", string.Empty);
            switch (sItemName)
            {
               case "ECMAScript":
                  SetRegexOption(RegexOptions.ECMAScript, e.NewValue);
                  break;
               case "ExplicitCapture":
                  SetRegexOption(RegexOptions.ExplicitCapture, e.NewValue);
                  break;
               case "IgnoreCase":
                  SetRegexOption(RegexOptions.IgnoreCase, e.NewValue);
                  break;
               case "IgnorePatternWhitespace":
                  SetRegexOption(RegexOptions.IgnorePatternWhitespace, e.NewValue);
                  break;
               case "Multiline":
                  SetRegexOption(RegexOptions.Multiline, e.NewValue);
                  break;
               case "RightToLeft":
                  SetRegexOption(RegexOptions.RightToLeft, e.NewValue);
                  break;
               case "Singleline":
                  SetRegexOption(RegexOptions.Singleline, e.NewValue);
                  break;
               case "CultureInvariant":
                  SetRegexOption(RegexOptions.CultureInvariant, e.NewValue);
                  break;
               case "Hide Strings":
                  _HideStrings = Convert.ToBoolean(e.NewValue);
                  break;
               case "Hide Comments":
                  _HideComments = Convert.ToBoolean(e.NewValue);
                  break;
            }
            OnOptionsChanged();
        }

        protected override void OnParentWindowChanged()
        {
            if (_parentWindow != null)
            {
                _parentWindow.RuleLoad += new RuleLoadEventHandler(Parent_RuleLoad);
            }
        }

        /// <summary>
        /// Assigns the fields directly and rebuilds the list once. The dirty flag is cleared
        /// afterwards so the loaded values count as unchanged.
        /// </summary>
        private void Parent_RuleLoad(object sender, Zalnomex.Decipher.Engine.FormatRule ruleLoaded) 
        {
            _options = ruleLoaded.ExpressionOptions;
            _HideComments = ruleLoaded.HideComments;
            _HideStrings = ruleLoaded.HideStrings;
            LoadOptionList();
            _IsDirty = false;
        }

        private void InitializeComponent()
        {
            this.ctlOptionList = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // ctlOptionList
            // 
            this.ctlOptionList.CheckOnClick = true;
            this.ctlOptionList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlOptionList.Location = new System.Drawing.Point(0, 0);
            this.ctlOptionList.Name = "ctlOptionList";
            this.ctlOptionList.Size = new System.Drawing.Size(292, 259);
            this.ctlOptionList.TabIndex = 1;
            this.ctlOptionList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ctlOptionList_ItemCheck);
            // 
            // panelOptions
            // 
            this.Controls.Add(this.ctlOptionList);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "panelOptions";
            this.Size = new System.Drawing.Size(292, 261);
            this.ResumeLayout(false);
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
               if( components != null ) 
               {
                  components.Dispose();
               }
            }
            base.Dispose( disposing );
        }
    }
}
