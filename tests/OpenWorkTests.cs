/*
 * Tests OpenWork by invoking its assembly entry point through reflection on an STA thread, then
 * reporting the title of the first form that opens and any exception Main threw. A numeric last
 * field in the argument becomes the window title, while a non-numeric one makes Main throw
 * FormatException before any form opens.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace BriteLio.Tests
{
    public class OpenWorkTests
    {
        // Runs Program.Main on a UI thread; the first form that opens is closed once idle.
        private static Exception RunMain(string arg, out string title)
        {
            string shown = null;
            Exception error = null;
            var thread = new Thread(() =>
            {
                // Runs whenever this thread's message loop goes idle; it records the first open
                // form's title and closes that form so it does not stay open.
                EventHandler idle = (s, e) =>
                {
                    if (Application.OpenForms.Count > 0)
                    {
                        shown = Application.OpenForms[0].Text;
                        Application.OpenForms[0].Close();
                    }
                };
                Application.Idle += idle;
                try
                {
                    typeof(OpenWork.MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { arg } });
                }
                catch (TargetInvocationException e)
                {
                    // Reflection wraps Main's exceptions in TargetInvocationException; returning
                    // the inner one lets tests check the type Main threw.
                    error = e.InnerException;
                }
                Application.Idle -= idle;
            });
            // Windows Forms needs a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(30000), "Main did not return");
            title = shown;
            return error;
        }

        [Fact]
        public void OpensTheWindowTitledWithTheUserId()
        {
            string title;
            Assert.Null(RunMain("http://127.0.0.1:9/※sid=abc※42", out title));
            Assert.Equal("42", title);
        }

        [Fact]
        public void UserIdThatIsNotANumberStopsBeforeAnyWindow()
        {
            string title;
            Assert.IsType<FormatException>(RunMain("http://127.0.0.1:9/※sid=abc※x42", out title));
            Assert.Null(title);
        }
    }
}
