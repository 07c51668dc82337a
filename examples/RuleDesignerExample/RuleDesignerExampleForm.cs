/*
 * Hosts the rule designer in a form that it fills, opens seven of the designer's panels when the
 * form loads, hands the designer a sample rule to edit, and writes every rule the designer saves
 * to standard output. The constructor docks the designer and wires both events. The panels and the
 * rule are set in the Load handler.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Zalnomex.Decipher.Engine;

namespace Zalnomex.Decipher.GUI.Examples
{
    /// <summary>
    /// A host for the rule designer: it shows the designer's panels, hands it a rule to edit and
    /// writes each saved rule to standard output.
    /// </summary>
    public class RuleDesignerExampleForm : Form
    {
        internal readonly panelRuleDesigner Designer = new panelRuleDesigner();

        public RuleDesignerExampleForm()
        {
            Text = "Rule Designer Example";
            ClientSize = new Size(800, 600);
            Designer.Dock = DockStyle.Fill;
            Controls.Add(Designer);
            Designer.RuleSave += new RuleSaveEventHandler(OnRuleSave);
            Load += new EventHandler(OnLoad);
        }

        private void OnLoad(object sender, EventArgs e)
        {
            foreach (string title in new string[] { PANELTITLE.REGULAREXPRESSION, PANELTITLE.INPUTTEXT, PANELTITLE.OPTIONS, PANELTITLE.REPLACEEXPRESSION,
                PANELTITLE.REPLACERESULTS, PANELTITLE.MATCHRESULTS, PANELTITLE.LANGUAGEELEMENTS })
                Designer.DisplaySingleInstancePanel(title);

            FormatRule rule = new FormatRule();
            rule.Title = "Dates to ISO";
            rule.FindPattern = @"(?<day>\d{1,2})/(?<month>\d{1,2})/(?<year>\d{4})";
            // Each group's text is copied as matched, with no padding: 5/11/2026 gives day 5,
            // month 11 and year 2026, so the sample's first date becomes 2026-11-5.
            rule.ReplacePattern = @"${year}-${month}-${day}";
            rule.SampleText = "Ordered 5/11/2026, paid 19/11/2026.";
            rule.ExpressionOptions = RegexOptions.IgnoreCase | RegexOptions.Multiline;
            Designer.RuleEdit(rule);
        }

        private static void OnRuleSave(object sender, FormatRule rule)
        {
            Console.WriteLine("Title: " + rule.Title);
            Console.WriteLine("Find pattern: " + rule.FindPattern);
            Console.WriteLine("Replace pattern: " + rule.ReplacePattern);
            Console.WriteLine("Options: " + rule.ExpressionOptions);
            Console.WriteLine("Sample text: " + rule.SampleText);
            Console.WriteLine("Modified: " + rule.ModifyDate);
        }

        /// <summary>
        /// Windows Forms needs its UI thread in a single-threaded apartment, and this attribute on
        /// Main provides one.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.Run(new RuleDesignerExampleForm());
        }
    }
}
