using System.Windows;

namespace Blt_Tof_Suite
{
    /// <summary>
    /// Asks the user for one string: a prompt, a text box holding the suggestion, OK and Cancel.
    /// autoCloseDialog: Enter accepts the answer and closes the dialog.
    /// multiline: the text box takes several lines.
    /// </summary>
    public partial class InputStringDialog : Window
    {
        public string answer
        {
            get { return tbAnswer.Text; }
        }

        public InputStringDialog(string prompt, string suggestion, bool autoCloseDialog, bool multiline)
        {
            InitializeComponent();
            lbPrompt.Content = prompt;
            tbAnswer.Text = suggestion;
            tbAnswer.AcceptsReturn = multiline;
            bttnOk.IsDefault = autoCloseDialog;
            tbAnswer.SelectAll();
            tbAnswer.Focus();
        }

        private void bttnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
