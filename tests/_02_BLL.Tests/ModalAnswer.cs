using System.Linq;
using System.Windows.Forms;

namespace _02_BLL.Tests
{
    /// <summary>
    /// Presses a button of the next modal window (dialog or MessageBox) that this thread opens, which
    /// would otherwise block the test; Caption tells which window it was.
    /// </summary>
    public sealed class ModalAnswer
    {
        public string Caption { get; private set; }

        public ModalAnswer(string button)
        {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form window = Application.OpenForms.Cast<Form>().LastOrDefault();
                Button pressed = window?.Controls.OfType<Button>().FirstOrDefault(b => b.Text == button);
                if (pressed != null)
                {
                    timer.Stop();
                    Caption = window.Text;
                    pressed.PerformClick();
                }
            };
            timer.Start();
        }
    }
}
