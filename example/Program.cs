/*
 * Builds one window with an instance of each FentaRex control at fixed bounds and some sample
 * state. Each control's click events are routed through Log to the console. Main creates the Form,
 * then for each control sets its bounds and properties, adds it to the form and wires its
 * handlers. The message loop starts only at Application.Run, so all of this setup is finished
 * before any handler can run. The accordion is the one nested case: its panels are added to the
 * GridTabCtl rather than to the form, and the first panel is expanded only after both are in
 * place.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FentaRex;

namespace FentaRex.Example
{
    /// <summary>
    /// One Form holding each FentaRex control, set to a few values; every click event it receives
    /// is written to the console.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Every handler goes through this method, so changing where the demo's output goes means
        /// changing only this method.
        /// </summary>
        static void Log(string strText)
        {
            Console.WriteLine(strText);
        }

        /// <summary>
        /// Windows Forms expects its UI thread to be a single-threaded COM apartment, and this
        /// attribute makes Main's thread one.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            form.Text = "FentaRex";
            form.ClientSize = new Size(640, 420);

            CraneCtl crane = new CraneCtl();
            crane.Bounds = new Rectangle(10, 10, 300, 100);
            // Set the counts before addressing any cells. The tests show that text set on a bay
            // past BayCount creates no cell, and that lowering the counts later drops the cells
            // beyond them.
            crane.BayCount = 10;
            crane.LevelCount = 2;
            crane.BaySize1 = 20;
            crane.BaySize2 = 20;
            form.Controls.Add(crane);
            // The tests use these arguments in this order: the bay, a first colour, the crane body
            // colour, the fork table colour, whether a pallet is carried, the pallet colour, and
            // the left and right fork stretch flags. Here the crane sits at bay 4, carries an
            // orange-red pallet and has both forks retracted.
            crane.SetValue(4, Color.Black, Color.SteelBlue, Color.LightGray, true, Color.OrangeRed, false, false);
            // Cells are addressed as bank, bay, level, each counted from 1. Bank 1 bay 2 level 1
            // and bank 2 bay 7 level 2 both fall inside the 10 bays and 2 levels set above.
            crane.SetBayBackColor(1, 2, 1, Color.Yellow);
            crane.SetBayText(1, 2, 1, "A1");
            crane.SetBayBackColor(2, 7, 2, Color.LightGreen);
            crane.SetBayText(2, 7, 2, "B7");
            // An anonymous delegate with no parameter list fits any event signature, so these
            // handlers ignore both the sender and the arguments.
            crane.PalletMouseClick += delegate { Log("crane: pallet click"); };
            crane.CraneMouseClick += delegate { Log("crane: crane click"); };
            crane.BayMouseClick += delegate(object sender, MouseEventArgs e)
            {
                // The sender is the clicked cell's ShelfItem, or the crane control itself when the
                // click hits no cell. The as-cast therefore gives null for the empty case.
                ShelfItem item = sender as ShelfItem;
                Log(item == null ? "crane: empty cell click" : "crane: cell click " + item.Bank + "-" + item.Bay + "-" + item.Level + " " + item.Text);
            };

            RMCtl rm = new RMCtl();
            rm.Bounds = new Rectangle(10, 120, 300, 60);
            form.Controls.Add(rm);
            // RMCtl's SetValue takes the same eight arguments in the same order as the crane's.
            rm.SetValue(6, Color.Black, Color.SteelBlue, Color.LightGray, true, Color.OrangeRed, false, false);
            rm.PalletMouseClick += delegate { Log("rail crane: pallet click"); };
            rm.CraneMouseClick += delegate { Log("rail crane: crane click"); };

            TrackCtl track = new TrackCtl();
            track.Bounds = new Rectangle(10, 190, 120, 40);
            track.TrackDirection = 1;
            track.BeStoStn = true;
            // The station rectangle (left 90, top 5, 20 by 10) lies inside the track's 120 by 40
            // bounds.
            track.StoStnL = 90;
            track.StoStnT = 5;
            track.StoStnWidth = 20;
            track.StoStnHeight = 10;
            form.Controls.Add(track);
            track.SetValue(Color.Silver, true, Color.OrangeRed, true, false, false, false);
            // The track's pallet event is named OnPalletMouseClick, unlike the crane's
            // PalletMouseClick.
            track.OnPalletMouseClick += delegate { Log("track: pallet click"); };

            RfidCtl rfid = new RfidCtl();
            // The tests show this control clipping itself to an ellipse, so the corners of its 40
            // by 40 bounds are not part of it.
            rfid.Bounds = new Rectangle(140, 190, 40, 40);
            rfid.BackColor = Color.LightGreen;
            form.Controls.Add(rfid);
            rfid.Click += delegate { Log("rfid: click"); };

            GridButton gridButton = new GridButton();
            gridButton.Bounds = new Rectangle(190, 190, 120, 40);
            gridButton.BackColor = Color.LightSteelBlue;
            // The caption is set through TextDisplay, which is the property the tests see drawn.
            gridButton.TextDisplay = "Start";
            form.Controls.Add(gridButton);
            gridButton.Click += delegate { Log("grid button: click"); };

            CButtonVertical verticalButton = new CButtonVertical();
            verticalButton.Bounds = new Rectangle(10, 240, 40, 120);
            verticalButton.BackColor = Color.SteelBlue;
            verticalButton.ForeColor = Color.White;
            // With m_bVertical set, the drawn caption is m_strVerticalText shown on its side. Text
            // is left empty, as the tests do before switching to the side caption.
            verticalButton.m_bVertical = true;
            verticalButton.m_strVerticalText = "Vertical";
            form.Controls.Add(verticalButton);
            verticalButton.Click += delegate { Log("vertical button: click"); };

            StateInfoCtl legend = new StateInfoCtl();
            legend.Bounds = new Rectangle(60, 240, 250, 120);
            // Each colour item fills its rectangle with the colour and writes its name to the
            // right of the rectangle in the control's ForeColor.
            legend.Items.Add(new StateInfoCtlColorItem(new Rectangle(5, 5, 20, 20), Color.Yellow, "Stored"));
            legend.Items.Add(new StateInfoCtlColorItem(new Rectangle(5, 35, 20, 20), Color.LightGreen, "Reserved"));
            // A label item draws m_strName inside m_rect. Its colour, font and alignment fields
            // keep their defaults here.
            StateInfoCtlLabelItem label = new StateInfoCtlLabelItem();
            label.m_rect = new Rectangle(5, 70, 240, 30);
            label.m_strName = "Warehouse state";
            legend.Items.Add(label);
            form.Controls.Add(legend);

            // The owner starts as tall as the two collapsed 30-pixel headers.
            GridTabCtl accordion = new GridTabCtl();
            accordion.Bounds = new Rectangle(330, 10, 290, 60);
            form.Controls.Add(accordion);
            string[] arrLabel = { "Cranes", "Tracks" };
            for (int i = 0; i < arrLabel.Length; i++)
            {
                GridTabPanel panel = new GridTabPanel();
                panel.LabelText = arrLabel[i];
                panel.LabelHeight = 30;
                // The headers are stacked by index: i = 0 sits at top 0 and i = 1 at top 30.
                panel.Bounds = new Rectangle(0, i * 30, 290, 30);
                // Each loop pass declares a new panel variable, so each anonymous handler captures
                // its own panel and logs that panel's label. This handler runs alongside the
                // header handling that expands or collapses the panel.
                panel.gridButton.MouseClick += delegate { Log("accordion: header click " + panel.LabelText); };
                accordion.Controls.Add(panel);
            }
            ((GridTabPanel)accordion.Controls[0]).bCollapsed = false;

            ListViewCtl list = new ListViewCtl();
            list.Bounds = new Rectangle(330, 240, 290, 120);
            // View.List lays the two string items out as a plain list.
            list.View = View.List;
            list.Items.Add("Crane 1: auto");
            list.Items.Add("Track 3: locked");
            form.Controls.Add(list);
            list.Click += delegate { Log("list: click"); };

            // Run shows the form and blocks in the message loop until the form closes. Every
            // handler above fires from inside this call.
            Application.Run(form);
        }
    }
}
