/*
 * Shows one digital output as a clickable on/off switch picture and drives it through an EtherCAT
 * output driver. Initial creates the driver and records whether it started. Refresh reads the
 * hardware state and redraws the picture only when it changed. On, Off and clicks write to the
 * driver, or in simulation only set the pending state that Refresh later shows. Module takes the
 * text of the form that finally contains the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JabilSDK;
using YHData.Properties;//To use the image files

namespace YHData
{
    public class YHOutput : ControlBaseInterface
    {
        public string Module { get; private set; }

        [Browsable(true)]
        [Category("#JabilSDK")]
        [Description("PCI: First 3 digits for Card num and last 2 digits for Bit num. Modbus: only bit num. Omron: first digit for port num, rest for bit num")]
        public string Port { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK")]
        [Description("Invert the logic")]
        public bool ReverseState { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK")]
        [Description("IP Address, only for Modbus")]
        public string IP { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK")]
        [Description("Field Name, only for Omron")]
        public string FieldName { get; set; }

        /// <summary>
        /// bNewState is the latest read or requested state; bOldState is the state currently drawn,
        /// and the two are compared and synced only in Refresh.
        /// </summary>
        bool bNewState = false, bOldState = false;
        IOBaseInterface dOutput;

        /// <summary>
        /// Set only when the driver's Initial returns true; it gates every hardware write and read
        /// here except IsOn and IsOff.
        /// </summary>
        bool bInitialSuccess = false;

        private IContainer components = null;

        public YHOutput()
        {
            InitializeComponent();
            picSW.Dock = DockStyle.Right;
            picSW.Width = 48;
            picSW.Click += new EventHandler(picSW_Click);
            picSW.BackgroundImage = Resources.off;
            picSW.BackgroundImageLayout = ImageLayout.Stretch;
            picSW.Parent = this;
            Text = "Output";
            TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Size = new Size(180, 30);
        }

        private PictureBox picSW = new PictureBox();

        /// <summary>
        /// Toggles from the drawn state bOldState, not a fresh hardware read, so a click before the
        /// next Refresh acts on the last shown value.
        /// </summary>
        void picSW_Click(object sender, EventArgs e)
        {
            if (Simulation)
            {
                bNewState = !bOldState;
            }
            else if (bInitialSuccess)
            {
                if (bOldState)
                    Off();
                else
                    On();
            }
        }

        public override void Initial()
        {
            SetToolTip("port:" + Port);

            if (Simulation)
            {

            }
            else
            {
                // Port, IP and FieldName are passed through unchanged, whichever addressing format
                // Port uses.
                dOutput = new AdlinkEtherCAT_Output();

                try
                {
                    if (dOutput.Initial(Port, IP, FieldName))
                        bInitialSuccess = true;
                }
                catch (Exception)
                {
                    // bInitialSuccess stays false here, so each later Refresh raises alarm 1001 as
                    // well.
                    SDKPara.Arm.ShowAlarm("0500", null);
                }
            }

        }

        public override void DisposeObj()
        {
            try
            {
                // Any exception from disposing the driver is ignored.
                dOutput.Dispose();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Inverting the hardware value when ReverseState is set makes the drawn state logical
        /// rather than physical.
        /// </summary>
        public override void Refresh()
        {
            if (bInitialSuccess)
            {
                bNewState = dOutput.GetState();
                if (ReverseState)
                    bNewState = !bNewState;
            }
            else
            {
                if (!Simulation)
                {
                    SDKPara.Arm.ShowAlarm("1001", "Output initialization failed! Name=\"" + Name + "\" Port=\"" + Port + "\"");
                }
            }

            // Comparing first means the picture is reassigned only on a change, not on every call.
            if (bNewState != bOldState)
            {
                bOldState = bNewState;
                picSW.BackgroundImage = bOldState ? Resources.on : Resources.off;
            }
        }

        /// <summary>
        /// With ReverseState set, logical On writes hardware Off, matching the inversion Refresh
        /// applies when reading.
        /// </summary>
        public void On()
        {
            if (Simulation)
            {
                bNewState = true;
            }
            else if (bInitialSuccess)
            {
                if (!ReverseState)
                    dOutput.On();
                else
                    dOutput.Off();
            }
        }

        public void Off()
        {
            if (Simulation)
            {
                bNewState = false;
            }
            else if (bInitialSuccess)
            {
                if (!ReverseState)
                    dOutput.Off();
                else
                    dOutput.On();
            }
        }

        /// <summary>
        /// In simulation this returns true whatever the state, and so does IsOff.
        /// </summary>
        public bool IsOn()
        {
            if (Simulation)
                return true;
            else if (ReverseState)
                return dOutput.IsOff();
            else
                return dOutput.IsOn();
        }

        public bool IsOff()
        {
            if (Simulation)
                return true;
            else if (ReverseState)
                return dOutput.IsOn();
            else
                return dOutput.IsOff();
        }

        public bool GetInitialSuccess()
        {
            return bInitialSuccess;
        }

        /// <summary>
        /// Returns the drawn state, so right after On() it still reads false until Refresh runs.
        /// </summary>
        public bool GetState()
        {
            return bOldState;
        }

        /// <summary>
        /// Walks up the parent chain to the first Form. If the topmost container has no parent yet,
        /// the handler subscribes to that container's ParentChanged so the walk reruns once it is
        /// placed. Removing before adding keeps one subscription on repeated calls.
        /// </summary>
        private void Output_ParentChanged(object sender, EventArgs e)
        {
            for (Control p = Parent; p != null; p = p.Parent)
            {
                if (p is Form)
                {
                    Module = p.Text;
                    break;
                }
                // A container not yet on a form tells this control when it joins one.
                if (p.Parent == null) { p.ParentChanged -= Output_ParentChanged; p.ParentChanged += Output_ParentChanged; }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.White;
            Name = "Output";
            Size = new Size(180, 30);
            ParentChanged += new EventHandler(Output_ParentChanged);
            ResumeLayout(false);
        }
    }
}
