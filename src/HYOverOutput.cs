using JabilSDK;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace YHData
{
	/// <summary>
	/// Operator-panel digital output that drives an EtherCAT output bit, or a simulated bit when
	/// Simulation is set.
	/// </summary>
	public class HYOverOutput : Output
	{
		#region Members

		IOBaseInterface dOutput;		
		private bool bNewState = false;
		private bool bOldState = false;
		private bool bInitialSuccess = false;
		private IContainer components = null;

		/// <summary>
		/// The property returns the module name the object is in 
		/// </summary>
		public string Module { get; private set; } = null;

		#endregion

		#region Public Functions

		public HYOverOutput() : base()
		{
			InitializeComponent();
			Text = "Output";
			TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			Size = new Size(180, 30);
		}

		private void picSW_Click(object sender, EventArgs e)
		{
			// In simulation the click only flips the cached state; on hardware it does nothing
			// until Initial has succeeded.
			if (Simulation)
				bNewState = !bOldState;
			else if (bInitialSuccess)
			{
				// Toggling goes by the last refreshed state, so a click before the next Refresh
				// can repeat the previous command.
				if (bOldState)
					Off();
				else
					On();
			}
		}

		/// <summary>
		/// Initializes output object
		/// </summary>
		public override void Initial()
		{
			// The tooltip is set before the simulation check, so it appears in both modes.
			this.SetToolTip("port:" + this.Port);
			if (Simulation)
				return;

			this.dOutput = new AdlinkEtherCAT_Output();

			try
			{
				// Success is recorded only when the device accepts the port, IP and field name; a
				// false return leaves the output inert without an alarm.
				if (this.dOutput.Initial(this.Port, this.IP, this.FieldName))
				{

					this.bInitialSuccess = true;
				}
			}
			catch (Exception)
			{
				// An exception raises alarm 0500 here, and every later Refresh raises 1001 because
				// bInitialSuccess stays false.
				SDKPara.Arm.ShowAlarm("0500", null);
			}
		}
		/// <summary>
		/// Released object
		/// </summary>
		public override void DisposeObj()
		{
			try
			{
				// dOutput is never created in simulation, so this call can throw; the empty catch
				// absorbs it.
				this.dOutput.Dispose();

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
				// ReverseState is applied after reading, so bNewState always holds the logical
				// state, not the wire level.
				bNewState = this.dOutput.GetState();
				if (ReverseState)
					bNewState = !bNewState;
			}
			else
			{
				// This alarm repeats on every Refresh for as long as initialization has failed.
				if (!Simulation)
					SDKPara.Arm.ShowAlarm("1001", "Output initialization failed! " + "Name=" + '\"' + Name + '\"' + " Port=" + '\"' + Port + '\"');
			}
			// update state
			if (bNewState != bOldState)
			{
				bOldState = bNewState;				
			}
		}

		/// <summary>
		/// Outputs on
		/// </summary>
		public override void On()
		{
			if (Simulation)
				bNewState = true;
			else if (bInitialSuccess)
			{
				// With ReverseState the physical command is inverted, so On always means logically
				// on.
				if (!ReverseState)
					this.dOutput.On();
				else
					this.dOutput.Off();
			}
		}
		/// <summary>
		/// Outputs off
		/// </summary>
		public override void Off()
		{
			if (Simulation)
				bNewState = false;
			else if (bInitialSuccess)
			{
				if (!ReverseState)
					this.dOutput.Off();
				else
					this.dOutput.On();
			}
		}
		/// <summary>
		/// Returns whether the object is on
		/// </summary>
		/// <returns></returns>
		public bool IsOn()
		{
			// In simulation both IsOn and IsOff report true, and the simulated state is ignored.
			if (Simulation)
				return true;
			else if (ReverseState)
				return dOutput.IsOff();
			else
				return dOutput.IsOn();
		}
		/// <summary>
		/// Returns whether the object is off
		/// </summary>
		/// <returns></returns>
		public bool IsOff()
		{
			if (Simulation)
				return true;
			else if (ReverseState)
				return dOutput.IsOn();
			else
				return dOutput.IsOff();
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
			// Returns the state as of the last Refresh or simulated change, not a live hardware
			// read.
			return bOldState;
		}

		#endregion

		private void Output_ParentChanged(object sender, EventArgs e)
		{
			// Module takes the caption of the nearest enclosing Form and stays null if there is
			// none.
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
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.BackColor = System.Drawing.Color.White;
			this.Name = "Output";
			this.Size = new System.Drawing.Size(180, 30);
			this.ParentChanged += new System.EventHandler(this.Output_ParentChanged);
			this.Click += new System.EventHandler(this.picSW_Click);
			this.ResumeLayout(false);
		}
	}
}
