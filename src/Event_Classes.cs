using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Zalnomex.Decipher.Engine;

namespace Zalnomex.Decipher.GUI
{
    /// <summary>
    /// Each panel's WindowType is set to one of these; every panel in this designer uses
    /// RuleDesigner.
    /// </summary>
    public enum DecipherWindowType
    {
        RuleDesigner,
        FormatEditor,
        ScratchPad
    }


	public delegate void ElementInsertEventHandler(object sender,ElementInsertEventArgs e);

    internal delegate void ResultSelectedEventHandler(object sender, ResultSelectedEventArgs e);

	// delegate declaration
	internal delegate void OptionsChangedEventHandler(object sender, RegexOptions opt);

    // Delegate - Occurs when a Rule is loaded
    public delegate void  RuleLoadEventHandler(object sender, FormatRule ruleLoad);

    // Delegate - Occurs when a Rule is saved
    public delegate void RuleSaveEventHandler(object sender, FormatRule ruleSave);
}
