/*
 * Drives the AlSend form against a freshly reset test database, reading and setting its non-public
 * controls and fields by reflection. Open seeds one account, one set of click positions keyed by
 * the primary screen's size and one pending listing, then shows the form, and each test disposes
 * the form when it ends.
 */
namespace syvoVik.Tests
{
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    public class AlSendTests
    {
        /// <summary>
        /// Looks up a non-public instance field of AlSend by name and casts its value; a misspelt
        /// name makes GetField return null, so the test fails with a NullReferenceException rather
        /// than with an assertion.
        /// </summary>
        private static T Field<T>(AlSend form, string name)
        {
            return (T)typeof(AlSend).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Opens the form with an account, a position set for this screen and a pending listing,
        /// so that only the expiry date can keep Start from running.
        /// </summary>
        private static AlSend Open()
        {
            Db.Reset();
            Db.Run("INSERT INTO employee (Alu, Alp) VALUES (@p0, @p1)", "seller", "secret");
            // The key has the "width*height" form that ScreenClassTableAdapter.ScalarQueryByClass
            // looks up, so a 1920 by 1080 screen gives "1920*1080".
            Db.AddResolution(Screen.PrimaryScreen.Bounds.Width + "*" + Screen.PrimaryScreen.Bounds.Height);
            Db.AddListing("pump", "2 kW");
            AlSend form = new AlSend();
            form.Show();
            return form;
        }

        [Fact]
        public void LoadReadsTheAccountAndShowsTheResolution()
        {
            using (AlSend form = Open())
            {
                Assert.Equal("seller", Field<string>(form, "uname"));
                Assert.Equal("secret", Field<string>(form, "pw"));
                Assert.Equal("当前分辨率：" + Screen.PrimaryScreen.Bounds.Width + "*" + Screen.PrimaryScreen.Bounds.Height, Field<TextBox>(form, "txtErr").Text);
            }
        }

        [Fact]
        public void StartPastTheExpiryDateStartsNothing()
        {
            using (AlSend form = Open())
            {
                // PerformClick raises the Click handler directly; afterwards neither timer may be
                // running and Start must still be the enabled button.
                Field<Button>(form, "btnStart").PerformClick();

                Assert.False(Field<Timer>(form, "timer1").Enabled);
                Assert.False(Field<Timer>(form, "timer2").Enabled);
                Assert.False(Field<Button>(form, "btnStop").Enabled);
                Assert.True(Field<Button>(form, "btnStart").Enabled);
            }
        }

        [Fact]
        public void StopTurnsBothTimersOffAndEnablesStart()
        {
            using (AlSend form = Open())
            {
                // The form is put into a running state by hand, with both timers on and only Stop
                // enabled, so Stop is checked without depending on Start.
                Field<Timer>(form, "timer1").Enabled = true;
                Field<Timer>(form, "timer2").Enabled = true;
                Field<Button>(form, "btnStart").Enabled = false;
                Field<Button>(form, "btnStop").Enabled = true;

                Field<Button>(form, "btnStop").PerformClick();

                Assert.False(Field<Timer>(form, "timer1").Enabled);
                Assert.False(Field<Timer>(form, "timer2").Enabled);
                Assert.False(Field<Button>(form, "btnStop").Enabled);
                Assert.True(Field<Button>(form, "btnStart").Enabled);
            }
        }
    }
}
