using JabilSDK;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using YHData.Properties;

namespace YHData
{
	/// <summary>
	/// Digital input with an LED lamp and timed state checks; tmrWaitState measures how long the
	/// current state has held.
	/// </summary>
	public class YHInput : ControlBaseInterface
	{
		#region Members	

		IOBaseInterface dInput;
		private ContextMenuStrip menu;

		/// <summary>
		/// PCI: First 3 digits for Card num and last 2 digits for Bit num
		/// Modbus: only bit num
		/// Omron: first digit for port num, rest for bit num
		/// </summary>
		[
		Browsable(true),
		Category("#JabilSDK"),
		Description("PCI: First 3 digits for Card num and last 2 digits for Bit num. " +
					"Modbus: only bit num. " +
					"Omron: first digit for port num, rest for bit num")
		]
		public string Port { get; set; }
		[
		Browsable(true),
		Category("#JabilSDK"),
		Description("Invert the logic")
		]
		public bool ReverseState { get; set; } = false;
		[
		Browsable(true),
		Category("#JabilSDK"),
		Description("IP Address")
		]
		public string IP { get; set; }
		[
		Browsable(true),
		Category("#JabilSDK"),
		Description("Struct name")
		]
		public string FieldName { get; set; }
		private bool bNewState = false;
		private bool bOldState = false;
		private bool bInitialSuccess = false;
		private PictureBox picSW = new PictureBox();
		private JTimer tmrWaitState = new JTimer();
		private IContainer components = null;


		/// <summary>
		/// The property returns the module name the object is in
		/// </summary>
		public string Module { get; private set; } = null;

		#endregion

		#region Public Function

		public YHInput() : base()
		{
			InitializeComponent();
			picSW.Dock = DockStyle.Right;
			picSW.Width = 30;
			picSW.BackgroundImage = Resources.ledoff;
			picSW.BackgroundImageLayout = ImageLayout.Stretch;
			picSW.Parent = this;
			Text = "Input";
			TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			Size = new Size(180, 30);
		}

		/// <summary>
		/// Initializes input object
		/// </summary>
		public override void Initial()
		{
			// The tooltip is set before the simulation check, so it appears in both modes.
			this.SetToolTip("port:" + this.Port);
			if (Simulation)
				return;

			this.dInput = new AdlinkEtherCAT_Input();

			try
			{
				// Unlike the output, an exception here raises no alarm; the failure only shows up
				// later through alarm 1000 in Refresh.
				if (this.dInput.Initial(this.Port, this.IP, this.FieldName))
				{
					this.bInitialSuccess = true;
				}
			}
			catch (Exception)
			{


			}


		}
		/// <summary>
		/// Released object
		/// </summary>
		public override void DisposeObj()
		{
			try
			{

				// dInput is null in simulation, so this can throw; the exception is swallowed.
				this.dInput.Dispose();
			}
			catch (Exception)
			{


			}

		}
		/// <summary>
		/// Refreshes connected object and updates state
		/// </summary>
		public override void Refresh()
		{
			// update new ON state
			if (bInitialSuccess)
			{
				// ReverseState is applied here, so bOldState and the lamp always show the logical
				// state.
				bNewState = this.dInput.GetState();
				if (ReverseState)
					bNewState = !bNewState;
			}
			else
			{
				// Raised on every Refresh while initialization has failed.
				if (!Simulation)
					SDKPara.Arm.ShowAlarm("1000", "Input initialization failed! " + "Name=" + '\"' + Name + '\"' + " Port=" + '\"' + Port + '\"');
			}

			// The timer restarts only on an edge, so On(t) and Off(t) measure time since the last
			// change rather than since the call.
			if (bNewState != bOldState)
			{
				// state switched
				tmrWaitState.Restart();
				bOldState = bNewState;
				// The lamp is updated only on a change, so it keeps the ledoff image until the
				// first true reading.
				picSW.BackgroundImage = bOldState ? Resources.ledon : Resources.ledoff;
			}
		}

		/// <summary>
		/// Returns whether the object initialized successfully
		/// </summary>
		/// <returns></returns>
		public bool GetInitialSuccess()
		{
			return bInitialSuccess;
		}
		/// <summary>
		/// Returns the on/off state of the object
		/// </summary>
		/// <returns></returns>
		public bool GetState()
		{
			return bOldState;
		}
		/// <summary>
		/// Returns whether the object is on
		/// </summary>
		/// <returns></returns>
		public bool On()
		{
			// In simulation On always returns true and Off always returns false, regardless of
			// bOldState.
			if (Simulation)
				return true;

			return bOldState;
		}
		/// <summary>
		/// Returns whether the object is on after a time delay
		/// </summary>
		/// <param name="timeToWait"></param>
		/// <returns></returns>
		public bool On(long timeToWait)
		{
			// In simulation this returns true once the timer has run; until then it falls through
			// to the real state check.
			if (Simulation)
				if (tmrWaitState.On(timeToWait))
					return true;

			// Example: On(200) is true only if the input is on and has stayed unchanged for at
			// least 200 by the timer's clock.
			return bOldState && tmrWaitState.On(timeToWait);
		}
		/// <summary>
		/// Returns whether the object is off
		/// </summary>
		/// <returns></returns>
		public bool Off()
		{
			if (Simulation)
				return false;

			return !bOldState;
		}
		/// <summary>
		/// Returns whether the object is off after a time delay
		/// </summary>
		/// <param name="timeToWait"></param>
		/// <returns></returns>
		public bool Off(long timeToWait)
		{
			// In simulation a timed-out timer gives false; otherwise the normal check runs.
			if (Simulation)
				if (tmrWaitState.On(timeToWait))
					return false;

			return !bOldState && tmrWaitState.On(timeToWait);
		}

		/// <summary>
		/// Trigger object On
		/// </summary>
		/// <returns></returns>
		public bool TurnOn()
		{

			if (Simulation)
				return true;

			// Passes the request to the input device without checking bInitialSuccess; dInput is
			// null until Initial has created it.
			return this.dInput.On();
		}

		/// <summary>
		/// Trigger object Off
		/// </summary>
		/// <returns></returns>
		public bool TurnOff()
		{

			if (Simulation)
				return true;

			return this.dInput.Off();
		}

		#endregion

		private void Input_ParentChanged(object sender, EventArgs e)
		{
			for (var p = Parent; p != null; p = p.Parent)
			{
				if (p is Form)
				{
					Module = p.Text;
					break;
				}
				// A container not yet on a form tells this control when it joins one.
				if (p.Parent == null) { p.ParentChanged -= Input_ParentChanged; p.ParentChanged += Input_ParentChanged; }
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.menu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.SuspendLayout();
			// 
			// menu
			// 
			this.menu.Name = "menu";
			this.menu.Size = new System.Drawing.Size(61, 4);
			// 
			// YHInput
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Name = "Input";
			this.ParentChanged += new System.EventHandler(this.Input_ParentChanged);
			this.ResumeLayout(false);
		}
	}
}
