/*
 * Publishes product listings through a web form in an embedded WebBrowser, one database row at a
 * time. Start loads the click coordinates for the current screen resolution and the pending rows,
 * then opens the login page. timer1 polls the page each second: it fills the login fields,
 * redirects past the account page and fills the named fields of the listing form. It then hands
 * over to timer2, whose step counter drives a chain of coordinate clicks that focus further
 * fields, write row values into them and submit. Once a success page appears, the row is marked
 * sent, and timer2 either ends the run or picks a category and hands back to timer1 for the next
 * row.
 */
namespace syvoVik
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// All work runs on the UI thread through WinForms timers, so the tick handlers of timer1 and
    /// timer2 never run at the same time.
    /// </summary>
    public class AlSend : Form
    {
        /// <summary>
        /// Start opens this page in both modes, and timer1 recognises it by its host prefix and
        /// fills the credentials.
        /// </summary>
        private const string url = "https://login.taobao.com/member/login.jhtml?style=b2b&amp;from=b2b&amp;full_redirect=true&amp;redirect_url=http%3A%2F%2Floginchina.alibaba.com%2Fmember%2Fjump.htm%3Ftarget%3Dhttp%253A%252F%252Floginchina.alibaba.com%252Fmember%252FmarketSigninJump.htm%253FDone%253Dhttp%25253A%25252F%25252Foffer.china.alibaba.com%25252Foffer%25252Fpost%25252Fchoose_category.htm%25253FfromWhere%25253D&amp;reg=http%3A%2F%2Fchina.alibaba.com%2Fmember%2Fjoin.htm%3Flead%3Dhttp%253A%252F%252Foffer.china.alibaba.com%252Foffer%252Fpost%252Fchoose_category.htm%253FfromWhere%253D%26leadUrl%3Dhttp%253A%252F%252Foffer.china.alibaba.com%252Foffer%252Fpost%252Fchoose_category.htm%253FfromWhere%253D%26tracelog%3Dnotracelog_s_reg";
        private Button btn1;
        private Button btn2;
        private CheckBox ckAbs;
        private IContainer components = null;
        /// <summary>
        /// Interval of timer1 in milliseconds, so the page state is polled once a second.
        /// </summary>
        private const int timer1Interval = 1000;
        private const int WM_PASTE = 770;
        private const int WM_CUT = 768;
        private const int WM_COPY = 769;
        private Button btnBack;
        private Button btnForward;
        private Button btnRefresh;
        private Button btnStart;
        private Button btnStop;
        private string gethtml = "";
        /// <summary>
        /// Holds the innermost browser window found by clickFun. Each call looks it up again.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// State of timer2's sequence, in this order: 1, 2, 222, 223, 3, 4, 5, 555, 556, 6, 666,
        /// 667, 7, 777, 778, 8, 9, 11 and on up to 21. The three-digit values are inserted
        /// sub-steps, and 10 is skipped.
        /// </summary>
        private int step = 1;
        /// <summary>
        /// Click coordinates for the current resolution. timer2 reads them by row position, 0
        /// through 25, so the table needs at least 26 rows in the order the steps expect, each with
        /// x and y that parse as integers.
        /// </summary>
        private belvaroDataSet.ScreenAbsDataTable abstb = new belvaroDataSet.ScreenAbsDataTable();
        /// <summary>
        /// Maps a "width*height" string to the ID of a coordinate set.
        /// </summary>
        private belvaroDataSetTableAdapters.ScreenClassTableAdapter classadp = new belvaroDataSetTableAdapters.ScreenClassTableAdapter();
        private belvaroDataSetTableAdapters.ScreenAbsTableAdapter absadp = new belvaroDataSetTableAdapters.ScreenAbsTableAdapter();
        /// <summary>
        /// Supplies the login name and password, read once when the form loads.
        /// </summary>
        private belvaroDataSetTableAdapters.employeeTableAdapter empadp = new belvaroDataSetTableAdapters.employeeTableAdapter();
        private belvaroDataSet.employeeDataTable emptb = new belvaroDataSet.employeeDataTable();
        /// <summary>
        /// Rows still to be published. rowNum indexes into this table, and timer1 and timer2 read
        /// its columns for the current row.
        /// </summary>
        private belvaroDataSet.v_AlSendTmpDataTable tmptb = new belvaroDataSet.v_AlSendTmpDataTable();
        private belvaroDataSetTableAdapters.v_AlSendTmpTableAdapter tmpadp = new belvaroDataSetTableAdapters.v_AlSendTmpTableAdapter();
        /// <summary>
        /// Marks one row as sent, by its ID, after the success page appears.
        /// </summary>
        private belvaroDataSetTableAdapters.AlSendTmpTableAdapter sndadp = new belvaroDataSetTableAdapters.AlSendTmpTableAdapter();
        private TextBox txtErr;
        private TextBox txtUrl;
        private Timer timer1;
        private Timer timer2;
        /// <summary>
        /// Index into tmptb. Start resets it to 0, and only timer2's step 21 advances it, after the
        /// row has been marked sent.
        /// </summary>
        private int rowNum = 0;
        private string pw;
        private string uname;
        private WebBrowser webBrowser;

        /// <summary>
        /// clickFun uses this to step down through the browser's child windows by class name.
        /// </summary>
        [DllImport("user32.dll", SetLastError=true)]
        private static extern IntPtr FindWindowEx(IntPtr hWnd1, IntPtr hWnd2, string lpsz1, string lpsz2);
        /// <summary>
        /// clickFun uses this to deliver button messages straight to the document window, so the
        /// real cursor is not moved.
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        private static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Used by clickFun2, which moves the real system cursor.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool SetCursorPos(int X, int Y);

        [DllImport("user32.dll", EntryPoint = "mouse_event", CallingConvention = CallingConvention.Winapi)]
        private static extern void mouse_event(MouseEventFlag flags, int dx, int dy, uint data, UIntPtr extraInfo);
        [DllImport("user32.dll", SetLastError=true)]
        static extern void SetForegroundWindow(IntPtr hwnd);
        /// <summary>
        /// clickFun passes uCmd 5, which is GW_CHILD and returns the first child window.
        /// </summary>
        [DllImport("user32.dll", SetLastError=true)]
        private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        /// <summary>
        /// These are the dwFlags bits of mouse_event. clickFun2 uses only LeftDown and LeftUp.
        /// </summary>
        [Flags]
        private enum MouseEventFlag : uint
        {
            Absolute = 0x8000,
            LeftDown = 2,
            LeftUp = 4,
            Move = 1,
            RightDown = 8,
            RightUp = 0x10,
            MiddleDown = 0x20,
            MiddleUp = 0x40,
            Wheel = 0x800,
            XDown = 0x80,
            XUp = 0x100,
            VirtualDesk = 0x4000
        }

        public AlSend()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Scrolls the title field into view on demand and shows any exception in txtErr.
        /// </summary>
        private void btn1_Click(object sender, EventArgs e)
        {
            try
            {
                HtmlElement ob = webBrowser.Document.All["subject"];
                if (ob == null) return;
                ob.ScrollIntoView(true);
            }
            catch(Exception ae)
            {
                txtErr.Text = ae.Message;
            }
        }

        /// <summary>
        /// Scrolls the description element into view. Unlike btn1, it swallows exceptions without
        /// any message.
        /// </summary>
        private void btn2_Click(object sender, EventArgs e)
        {
            try
            {
                HtmlElement ob = webBrowser.Document.GetElementById("offer-content");
                if (ob == null) return;
                ob.ScrollIntoView(true);
            }
            catch
            {
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.webBrowser.GoBack();
        }

        private void btnForward_Click(object sender, EventArgs e)
        {
            this.webBrowser.GoForward();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            this.webBrowser.Refresh();
        }

        /// <summary>
        /// With ckAbs unchecked, publishing starts only if a coordinate set exists for this
        /// resolution and at least one row is pending. With ckAbs checked, it only opens the login
        /// page and leaves both timers off.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // After a fixed cutoff the button does nothing, and shows no message.
            if (DateTime.Now > Convert.ToDateTime("2012-11-10"))
                return;

            if (!ckAbs.Checked)
            {
                // The key is built like "1366*768" for a 1366 by 768 primary screen. A null result
                // means no coordinate set exists, so the run is refused.
                int? classID = classadp.ScalarQueryByClass(Screen.PrimaryScreen.Bounds.Width + "*" + Screen.PrimaryScreen.Bounds.Height);
                if (classID != null)
                {
                    this.absadp.FillBy(abstb, classID.Value);
                }
                else
                {
                    txtErr.Text = "没有对应分辨率,不能发布!";
                    return;
                }



                // The pending rows are reloaded on every Start, and rowNum is reset, so the run
                // begins at the first row of the fresh table.
                this.tmpadp.Fill(this.tmptb);
                if (this.tmptb.Count != 0)
                {
                    this.rowNum = 0;
                    this.webBrowser.Navigate(new Uri(url));
                    this.timer1.Enabled = true;
                    this.btnStop.Enabled = true;
                    this.btnStart.Enabled = false;
                }
                else
                {
                    this.txtErr.Text = "没有要发的记录，已全发完了";
                }
            }
            else
            {
                // Manual mode: only navigates, so the user drives the page alone.
                this.webBrowser.Navigate(new Uri(url));
            }
        }
        
        /// <summary>
        /// Stops both timers but keeps step and rowNum. A later Start resets rowNum, and timer1
        /// resets step before it enables timer2, so a new run starts over.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            this.timer1.Enabled = false;
            this.timer2.Enabled = false;
            this.btnStart.Enabled = true;
            this.btnStop.Enabled = false;
        }

        /// <summary>
        /// Clicks at p in the client coordinates of the document window by sending WM_LBUTTONDOWN
        /// (0x201) and then WM_LBUTTONUP (0x202). It finds that window by walking from the browser
        /// handle to its first child, then to "Shell DocObject View", then to "Internet
        /// Explorer_Server".
        /// </summary>
        private void clickFun(Point p)
        {
            int x = p.X;
            int y = p.Y;
            this.handle = this.webBrowser.Handle;
            this.handle = GetWindow(this.handle, 5);
            this.handle = FindWindowEx(this.handle, IntPtr.Zero, "Shell DocObject View", null);
            this.handle = FindWindowEx(this.handle, IntPtr.Zero, "Internet Explorer_Server", null);
            // y goes in the high word and x in the low word. For example, (120, 45) packs to (45
            // << 16) | 120 = 0x002D0078.
            IntPtr lParam = (IntPtr)((y << 16) | x);
            IntPtr wParam = IntPtr.Zero;
            SendMessage(this.handle, 0x201, wParam, lParam);
            SendMessage(this.handle, 0x202, wParam, lParam);
        }

        /// <summary>
        /// Makes a real click: it moves the system cursor to p in screen coordinates and injects a
        /// left press and release. This needs the form visible at that spot, and the abstb rows
        /// used with it hold screen, not client, coordinates.
        /// </summary>
        private void clickFun2(Point p)
        {
            SetCursorPos(p.X, p.Y);
            // The scaling maps p onto 0 to 65535. On a 1920-wide screen, x = 960 gives 960 * 65536
            // / 1920 = 32768.
            mouse_event(MouseEventFlag.LeftDown, p.X * 0x10000 / Screen.PrimaryScreen.Bounds.Width, p.Y * 0x10000 / Screen.PrimaryScreen.Bounds.Height, 0, UIntPtr.Zero);
            mouse_event(MouseEventFlag.LeftUp, p.X * 0x10000 / Screen.PrimaryScreen.Bounds.Width, p.Y * 0x10000 / Screen.PrimaryScreen.Bounds.Height, 0, UIntPtr.Zero);
        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }

        /// <summary>
        /// F1 shows the mouse position relative to the browser, the kind of point clickFun takes.
        /// F2 shows screen coordinates, the kind clickFun2 takes.
        /// </summary>
        private void webBrowser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                MessageBox.Show(webBrowser.PointToClient(MousePosition).ToString());

            }
            if (e.KeyCode == Keys.F2)
            {
                MessageBox.Show(MousePosition.ToString());
            }


        }

        /// <summary>
        /// The credentials come from the first row of the employee query, so an empty result throws
        /// at emptb[0]. The current resolution is shown in txtErr for comparison with the stored
        /// sets.
        /// </summary>
        private void AlSend_Load(object sender, EventArgs e)
        {
            this.empadp.FillByEmpID(this.emptb);
            this.uname = this.emptb[0]["Alu"].ToString();
            this.pw = this.emptb[0]["Alp"].ToString();
            this.txtErr.Text = "当前分辨率：" + Screen.PrimaryScreen.Bounds.Width + "*" + Screen.PrimaryScreen.Bounds.Height;
        }

        /// <summary>
        /// Mirrors each navigated URL into the address box.
        /// </summary>
        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            this.txtUrl.Text = this.webBrowser.Url.ToString();
        }

        /// <summary>
        /// Acts on the current URL each second while timer1 is on. The login page gets its fields
        /// filled but not submitted, and this repeats every tick until the URL changes. The account
        /// page redirects to the listing form, and the listing form is filled from row rowNum
        /// before timer2 takes over. Any other URL is ignored, so the timer simply waits.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Skips ticks while a page is loading, so a half-built document is not read.
                if (this.webBrowser.IsBusy || (this.webBrowser.Document == null))
                {

                    return;
                }
                string s = this.webBrowser.Url.ToString();
                

                // Substring throws when the URL is shorter than the prefix. The catch below then
                // puts the message in txtErr, and the next tick tries again.
                if (s.Substring(0, "https://login.taobao.com/".Length) == "https://login.taobao.com/")
                {
                    HtmlElement obUserName = this.webBrowser.Document.GetElementById("J_UserName");
                    HtmlElement obPwd = this.webBrowser.Document.GetElementById("J_Pwd");
                    // If either field is not rendered yet, it waits for the next tick.
                    if (obUserName == null || obPwd == null) return;
                    obUserName.SetAttribute("value", this.uname);
                    obPwd.SetAttribute("value", this.pw);
                    return;
                }

                // Once past the login, the account home page is left at once for the listing form.
                if (s.Substring(0, "http://i.taobao.com/my_taobao.htm".Length) == "http://i.taobao.com/my_taobao.htm")
                {
                    this.webBrowser.Navigate(new Uri("http://offer.china.alibaba.com/offer/post/fill_product_info.htm"));
                    return;
                }

                HtmlElement ob2;
                // This is an exact match, so the form URL with any query string added is not
                // handled here.
                if (s == "http://offer.china.alibaba.com/offer/post/fill_product_info.htm")
                {
                    HtmlElement obTitle = this.webBrowser.Document.All["subject"];
                    // Each missing element ends the tick early. Fields already set keep their
                    // values, and the whole block runs again next tick.
                    if (obTitle == null) return;
                    // %key1% in the title template is replaced by the row's keyvalue. For example,
                    // "Pump %key1%" with keyvalue "5kW" becomes "Pump 5kW".
                    obTitle.SetAttribute("value", this.tmptb[this.rowNum]["mtitle"].ToString().Replace("%key1%", this.tmptb[this.rowNum]["keyvalue"].ToString()));//标题
                    HtmlElement obOnline = this.webBrowser.Document.GetElementById("online-y");
                    if (obOnline == null) return;
                    obOnline.InvokeMember("click");

                    ob2 = this.webBrowser.Document.All["feature1459"];
                    if (ob2 == null) return;
                    ob2.SetAttribute("value", "台");

                    ob2 = this.webBrowser.Document.All["onSaleAmount"];
                    if (ob2 == null) return;
                    ob2.SetAttribute("value", "5000");

                    ob2 = this.webBrowser.Document.All["wb"];
                    if (ob2 == null) return;
                    ob2.SetAttribute("value", "1");

                    ob2 = this.webBrowser.Document.All["wprice"];
                    if (ob2 == null) return;
                    ob2.SetAttribute("value", this.tmptb[this.rowNum]["danjia"].ToString());

                    // The three picture fields take the row's pic1, pic2 and pic3 values.
                    ob2 = this.webBrowser.Document.GetElementById("picture1");
                    if (ob2 == null) return;
                    ob2.SetAttribute("value", this.tmptb[this.rowNum]["pic1"].ToString());

                    ob2 = this.webBrowser.Document.GetElementById("picture2");
                    if (ob2 == null) return;
                    ob2.SetAttribute("value", this.tmptb[this.rowNum]["pic2"].ToString());

                    ob2 = this.webBrowser.Document.GetElementById("picture3");
                    if (ob2 == null) return;
                    ob2.SetAttribute("value", this.tmptb[this.rowNum]["pic3"].ToString());

                    ob2 = this.webBrowser.Document.All["freightType"];
                    if (ob2 == null) return;
                    ob2.SetAttribute("value", "D");


                    ob2 = this.webBrowser.Document.GetElementById("weight-input");
                    if (ob2 == null) return;
                    ob2.SetAttribute("value", "1");

                    ob2 = this.webBrowser.Document.GetElementById("info-validity-4");
                    if (ob2 == null) return;
                    ob2.InvokeMember("click");

                    // Scrolling the title to the top puts the page at a known scroll position, and
                    // the client coordinates clickFun uses depend on it.
                    obTitle.ScrollIntoView(true);

                    // step must be reset before timer2 starts so the click sequence begins at its
                    // first step. Disabling timer1 keeps it from refilling the form while timer2
                    // works.
                    step = 1;
                    this.timer2.Enabled = true;
                    this.timer1.Enabled = false;
                    return;
                }
            }
            catch (Exception t)
            {
                 // Errors do not stop timer1, so the same page is retried on the next tick.
                 txtErr.Text=t.Message;
            }
        }

        /// <summary>
        /// Jumps straight to the listing form, which timer1 fills if it is running.
        /// </summary>
        private void txtUrl_DoubleClick(object sender, EventArgs e)
        {
            this.webBrowser.Navigate(new Uri("http://offer.china.alibaba.com/offer/post/fill_product_info.htm"));
        }

        /// <summary>
        /// Disposes the timers and other designer components held in components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// No Interval is set for timer2 here, so it starts at the WinForms default of 100 ms, the
        /// same value that steps 20 and 21 restore.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlSend));
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.txtUrl = new System.Windows.Forms.TextBox();
            this.btnForward = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.txtErr = new System.Windows.Forms.TextBox();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.ckAbs = new System.Windows.Forms.CheckBox();
            this.btn1 = new System.Windows.Forms.Button();
            this.btn2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.webBrowser.Location = new System.Drawing.Point(-1, 32);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.Size = new System.Drawing.Size(1089, 475);
            this.webBrowser.TabIndex = 1;
            this.webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
            this.webBrowser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.webBrowser_Navigated);
            this.webBrowser.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.webBrowser_PreviewKeyDown);
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(55, 5);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(46, 22);
            this.btnStop.TabIndex = 32;
            this.btnStop.Text = "停止";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(3, 5);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(46, 22);
            this.btnStart.TabIndex = 31;
            this.btnStart.Text = "开始";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = timer1Interval;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // txtUrl
            // 
            this.txtUrl.Location = new System.Drawing.Point(290, 5);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new System.Drawing.Size(403, 21);
            this.txtUrl.TabIndex = 33;
            this.txtUrl.DoubleClick += new System.EventHandler(this.txtUrl_DoubleClick);
            // 
            // btnForward
            // 
            this.btnForward.Location = new System.Drawing.Point(238, 5);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new System.Drawing.Size(46, 22);
            this.btnForward.TabIndex = 35;
            this.btnForward.Text = "前进";
            this.btnForward.UseVisualStyleBackColor = true;
            this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(186, 5);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(46, 22);
            this.btnBack.TabIndex = 34;
            this.btnBack.Text = "后退";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(118, 5);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(46, 22);
            this.btnRefresh.TabIndex = 36;
            this.btnRefresh.Text = "刷新";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // txtErr
            // 
            this.txtErr.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtErr.Location = new System.Drawing.Point(699, 9);
            this.txtErr.Name = "txtErr";
            this.txtErr.ReadOnly = true;
            this.txtErr.Size = new System.Drawing.Size(239, 14);
            this.txtErr.TabIndex = 37;
            // 
            // timer2
            // 
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // ckAbs
            // 
            this.ckAbs.AutoSize = true;
            this.ckAbs.Location = new System.Drawing.Point(1002, 7);
            this.ckAbs.Name = "ckAbs";
            this.ckAbs.Size = new System.Drawing.Size(84, 16);
            this.ckAbs.TabIndex = 38;
            this.ckAbs.Text = "设定分辨率";
            this.ckAbs.UseVisualStyleBackColor = true;
            // 
            // btn1
            // 
            this.btn1.Location = new System.Drawing.Point(944, 3);
            this.btn1.Name = "btn1";
            this.btn1.Size = new System.Drawing.Size(23, 22);
            this.btn1.TabIndex = 39;
            this.btn1.Text = "1";
            this.btn1.UseVisualStyleBackColor = true;
            this.btn1.Click += new System.EventHandler(this.btn1_Click);
            // 
            // btn2
            // 
            this.btn2.Location = new System.Drawing.Point(973, 3);
            this.btn2.Name = "btn2";
            this.btn2.Size = new System.Drawing.Size(23, 22);
            this.btn2.TabIndex = 40;
            this.btn2.Text = "2";
            this.btn2.UseVisualStyleBackColor = true;
            this.btn2.Click += new System.EventHandler(this.btn2_Click);
            // 
            // AlSend
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1092, 509);
            this.Controls.Add(this.btn2);
            this.Controls.Add(this.btn1);
            this.Controls.Add(this.ckAbs);
            this.Controls.Add(this.txtErr);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnForward);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.txtUrl);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.webBrowser);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AlSend";
            this.Text = "阿里产品自动发布系统--星河软件";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.AlSend_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region gohtm
        /// <summary>
        /// 定时器填入表单元素，提交表单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer2_Tick(object sender, EventArgs e)
        {
            // Each tick performs one step. Most steps click at one abstb row and then write one
            // tmptb column into the element that has focus, so every step relies on the click
            // before it landing on the right field.
            HtmlElement obContent;
            HtmlElement obSubmit;
            try
            {
                // Some fields take three ticks, as with 2, 222 and 223: a message click, a real
                // cursor click, then a message click followed by the written value.
                switch (step)
                {
                    case 1:
                        // The abstb rows are consumed in order across the steps, from row 0 here
                        // to row 25 in step 21.
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[0]["x"].ToString()), int.Parse(this.abstb.Rows[0]["y"].ToString())));
                        step++;
                        break;

                    case 2:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[1]["x"].ToString()), int.Parse(this.abstb.Rows[1]["y"].ToString())));
                        step = 222;
                        break;
                    case 222:
                        clickFun2(new Point(int.Parse(this.abstb.Rows[2]["x"].ToString()), int.Parse(this.abstb.Rows[2]["y"].ToString())));
                        step = 223;
                        break;
                    case 223:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[3]["x"].ToString()), int.Parse(this.abstb.Rows[3]["y"].ToString())));
                        // The text goes into whatever element has focus after the click. If the
                        // click missed its field, the text lands in that other element.
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["pingpai"].ToString();//品牌
                        step = 3;
                        break;

                    case 3:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[4]["x"].ToString()), int.Parse(this.abstb.Rows[4]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["xinghao"].ToString();
                        step++;
                        break;

                    case 4:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[5]["x"].ToString()), int.Parse(this.abstb.Rows[5]["y"].ToString())));
                        // This field gets a fixed value through its value attribute rather than
                        // InnerText.
                        this.webBrowser.Document.ActiveElement.SetAttribute("value", "全新");
                        step++;
                        break;

                    case 5:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[6]["x"].ToString()), int.Parse(this.abstb.Rows[6]["y"].ToString())));
                        step = 555;
                        break;
                    case 555:
                        // abstb[7] is the typed indexer for the same row as abstb.Rows[7].
                        clickFun2(new Point(int.Parse(this.abstb[7]["x"].ToString()), int.Parse(this.abstb[7]["y"].ToString())));
                        step = 556;
                        break;
                    case 556:
                        clickFun(new Point(int.Parse(this.abstb[8]["x"].ToString()), int.Parse(this.abstb[8]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["leixing"].ToString();
                        step = 6;
                        break;

                    case 6:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[9]["x"].ToString()), int.Parse(this.abstb.Rows[9]["y"].ToString())));
                        step = 666;
                        break;
                    case 666:
                        clickFun2(new Point(int.Parse(this.abstb[10]["x"].ToString()), int.Parse(this.abstb[10]["y"].ToString())));
                        step = 667;
                        break;
                    case 667:
                        clickFun(new Point(int.Parse(this.abstb[11]["x"].ToString()), int.Parse(this.abstb[11]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["swcl"].ToString();
                        step = 7;
                        break;
                    case 7:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[12]["x"].ToString()), int.Parse(this.abstb.Rows[12]["y"].ToString())));
                        step = 777;
                        break;
                    case 777:
                        clickFun2(new Point(int.Parse(this.abstb[13]["x"].ToString()), int.Parse(this.abstb[13]["y"].ToString())));
                        step = 778;
                        break;
                    case 778:
                        clickFun(new Point(int.Parse(this.abstb[14]["x"].ToString()), int.Parse(this.abstb[14]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["wlydgj"].ToString();
                        step = 8;
                        break;
                    case 8://别名
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[15]["x"].ToString()), int.Parse(this.abstb.Rows[15]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["bieming"].ToString();
                        step++;
                        break;

                    case 9:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[16]["x"].ToString()), int.Parse(this.abstb.Rows[16]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["yt"].ToString();
                        // Jumps to 11 because there is no step 10.
                        step = 11;
                        break;
                    case 11:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[17]["x"].ToString()), int.Parse(this.abstb.Rows[17]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["smcs"].ToString();

                        step++;
                        break;

                    case 12:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[18]["x"].ToString()), int.Parse(this.abstb.Rows[18]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["smcd"].ToString();
                        step++;
                        break;

                    case 13:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[19]["x"].ToString()), int.Parse(this.abstb.Rows[19]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["skcc"].ToString();
                        step++;
                        break;

                    case 14:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[20]["x"].ToString()), int.Parse(this.abstb.Rows[20]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["zdrld"].ToString();
                        step++;
                        break;

                    case 15:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[21]["x"].ToString()), int.Parse(this.abstb.Rows[21]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["zhongl"].ToString();
                        step++;
                        break;

                    case 16:
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[22]["x"].ToString()), int.Parse(this.abstb.Rows[22]["y"].ToString())));
                        this.webBrowser.Document.ActiveElement.InnerText = this.tmptb[this.rowNum]["gonglv"].ToString();
                        step++;
                        break;

                    case 17:
                        obContent = this.webBrowser.Document.GetElementById("offer-content");
                        // Returning without changing step retries the same step on the next tick.
                        if (obContent == null) return;
                        obContent.ScrollIntoView(true);
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[23]["x"].ToString()), int.Parse(this.abstb.Rows[23]["y"].ToString())));
                        step++;
                        break;

                    case 18://产品详情
                        obContent = this.webBrowser.Document.GetElementById("offer-content");
                        if (obContent == null) return;
                        this.clickFun(new Point(int.Parse(this.abstb.Rows[24]["x"].ToString()), int.Parse(this.abstb.Rows[24]["y"].ToString())));
                        // The description template gets the same %key1% replacement as the title.
                        obContent.SetAttribute("InnerText", this.tmptb[this.rowNum]["mcontent"].ToString().Replace("%key1%", this.tmptb[this.rowNum]["keyvalue"].ToString()));
                        step++;
                        break;

                    case 19://发布
                        obSubmit = this.webBrowser.Document.GetElementById("bd_post_submit_btn");

                        if (obSubmit == null) return;
                        // After the submit click, step 20 waits for the success page.
                        obSubmit.InvokeMember("click");
                        step++;
                        break;

                    case 20://跳回类目选择页
                        // Stays on step 20, tick after tick, until the success URL appears and the
                        // page has finished loading.
                        if (!this.webBrowser.Url.ToString().StartsWith("http://offer.china.alibaba.com/offer/post/post_success.htm"))
                        {
                            return;
                        }
                        if (this.webBrowser.IsBusy)
                        {
                            return;
                        }


                        // The row is marked sent before rowNum moves on, so a stop after this
                        // point leaves it out of the next Start's pending rows.
                        this.sndadp.UpdateSend(int.Parse(this.tmptb[this.rowNum]["ID"].ToString()));//更新发布记录
                        // For example, rowNum 0 with 3 rows shows the first of 3 records as sent.
                        this.txtErr.Text = "成功发送第" + (this.rowNum + 1).ToString() + "个记录，共" + this.tmptb.Count.ToString() + "个记录";
                        // After the last row, timer2 stops, the interval goes back to 100 ms and
                        // Start is enabled again, so the run ends.
                        if (this.rowNum >= (this.tmptb.Count - 1))
                        {
                            this.timer2.Enabled = false;
                            this.timer2.Interval = 100;
                            this.btnStart.Enabled = true;
                            this.btnStop.Enabled = false;
                        }
                        else
                        {
                            // Opens the category page for the next row and slows ticks to 2000 ms
                            // while it loads, since step 21 only waits on the URL and IsBusy.
                            this.webBrowser.Navigate("http://offer.china.alibaba.com/offer/post/choose_category.htm?tradeType=1");
                            this.timer2.Interval = 2000;
                            step++;
                        }
                        break;

                    case 21://选择类目页
                        if (!this.webBrowser.Url.ToString().StartsWith("http://offer.china.alibaba.com/offer/post/choose_category.htm"))
                        {
                            return;
                        }
                        if (this.webBrowser.IsBusy)
                        {
                            return;
                        }
                        // Picks the category with a real click. timer2 then hands back to timer1,
                        // which waits for the listing form and restarts the sequence at step 1 for the
                        // next row.
                        clickFun2(new Point(int.Parse(this.abstb.Rows[25]["x"].ToString()), int.Parse(this.abstb.Rows[25]["y"].ToString())));
                        this.timer2.Enabled = false;
                        this.timer2.Interval = 100;
                        // Moves to the next row before timer1 fills the form again from
                        // tmptb[rowNum].
                        this.rowNum++;
                        this.timer1.Enabled = true;
                        step++;
                        break;
                }
            }
            catch (Exception t)
            {
                // A failed step would fail again on every tick, so the run ends as with Stop.
                txtErr.Text = t.Message;
                this.btnStop_Click(sender, e);
            }
        }
        #endregion


    }
}
