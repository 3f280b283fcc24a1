using JabilSDK;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;

namespace YHData
{
	/// <summary>
	/// Servo or stepper axis wrapper; outside simulation every command is dropped, or returns a
	/// default, until Initial has succeeded.
	/// </summary>
	public class YHMotor : Motor
	{
		#region Members	
		MotorBaseInterface dMotor;		
		private bool bInitialSuccess = false;
		private bool bCheckBrakeOn = true;
		private System.ComponentModel.IContainer components = null;
		[
		Browsable(true),
		Category("#JabilSDK"),
		Description("First position of the automatic trigger, in mm")
		]
		public double TriggerStartPos { get; set; }
		[
		Browsable(true),
		Category("#JabilSDK"),
		Description("Last position of the automatic trigger, in mm")
		]
		public double TriggerEndPos { get; set; }
		[
		Browsable(true),
		Category("#JabilSDK"),
		Description("Distance between automatic triggers, in mm")
		]
		public double TriggerDis { get; set; }

		#endregion

		#region Public Functions

		public YHMotor() : base()
		{
			InitializeComponent();

			Port = "000";
			CardType = MotionCardType.DNP_5154;
			AxisType = Axis.X;
			IsStepMotor = false;
			SpeedRatio = 100.0;
			MaxSpeed = 2000.0;
			WorkSpeed = 10.0;
			Tacc = Tdec = 0.2;
			MoveDir = true;
			HomeDir = true;
			GearRatio = 1.0;
			EncGearRatio = 1.0;
			InvertEncoder = false;
			PulseMode = PulseModeType.OneHigh_OneLow;
			InvertComPos = false;
			// SoftLimitN is set above SoftLimitP in these defaults; they are passed to
			// SetSoftLimit in P, N order.
			SoftLimitN = 999.0;
			SoftLimitP = -999.0;
			HomeHighSpd = 5.0;
			HomeLowSpd = 0.5;
			HomePos = 0.1;
			// Delay used by homing.
			HomeDelay = 300;            // ms
			InvertEL = false;
			InvertORG = false;
			UseHomeSensor = false;


			this.Text = "Motor";
			TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			Size = new Size(180, 30);
		}
		/// <summary>
		/// Initializes motor object
		/// </summary>
		public override void Initial()
		{
			this.SetToolTip("port:" + this.Port);
			if (Simulation)
				return;
			//封装motionBase,接口类
			this.dMotor = new AdlinkEtherCAT_Motor();
			// All settings are copied into the driver before Initial, so changes made after
			// Initial have no effect on it.
			dMotor.GearRatio = GearRatio;
			dMotor.EncGearRatio = EncGearRatio;
			dMotor.InvertEL = InvertEL;
			dMotor.InvertORG = InvertORG;
			dMotor.InvertComPos = InvertComPos;
			dMotor.InvertEncPos = InvertEncoder;
			dMotor.IsStepMotor = IsStepMotor;
			dMotor.Tacc = Tacc;
			dMotor.Tdec = Tdec;
			dMotor.WorkSpeed = WorkSpeed;
			dMotor.HomeDir = HomeDir;
			dMotor.MoveDir = MoveDir;
			dMotor.HomeHighSpd = HomeHighSpd;
			dMotor.HomeLowSpd = HomeLowSpd;
			dMotor.PulseMode = PulseMode;
			dMotor.MaxSpeed = MaxSpeed;
			dMotor.HomePos = HomePos;
			dMotor.HomeDelay = HomeDelay;
			dMotor.SpeedRatio = SpeedRatio;
			dMotor.UseHomeSensor = UseHomeSensor;
			dMotor.TriggerStartPos = TriggerStartPos;
			dMotor.TriggerEndPos = TriggerEndPos;
			dMotor.TriggerDis = TriggerDis;

			try
			{
				if (this.dMotor.Initial(this.Port))
				{
					// Soft limits are applied only after the port opens successfully.
					dMotor.SetSoftLimit(SoftLimitP, SoftLimitN);
					this.bInitialSuccess = true;
				}
			}
			catch (Exception)
			{
				// An exception raises alarm 1000, the same code used for input failures; Refresh
				// then keeps raising 1002.
				SDKPara.Arm.ShowAlarm("1000", null);
			}
		}

		/// <summary>
		/// Releases object
		/// </summary>
		public override void DisposeObj()
		{
			try
			{

				this.dMotor.Dispose();
			}
			catch (Exception)
			{


			}



		}
		/// <summary>
		/// Sets axis position
		/// </summary>
		/// <param name="Pos"></param>
		public void SetPos(double Pos)
		{
			if (this.bInitialSuccess)
			{
				this.dMotor.SetPos(Pos);
			}


		}
		/// <summary>
		/// Sets encode position
		/// </summary>
		/// <param name="EncPos"></param>
		public void SetEncPos(double EncPos)
		{
			if (this.bInitialSuccess)
			{
				this.dMotor.SetEncPos(EncPos);
			}
		}
		/// <summary>
		/// 伺服使能
		/// </summary>
		public void ServoOn()
		{
			if (this.bInitialSuccess)
			{
				this.dMotor.ServoOn();
			}


		}
		/// <summary>
		/// 伺服失能
		/// </summary>
		public void ServoOff()
		{
			if (this.bInitialSuccess)
			{
				// The brake output is switched off before servo off so the axis is held once
				// torque is removed.
				if (this.Brake != null)//如果获取到刹车的点
									   //放开刹车电机
				{
					this.Brake.Off();
				}
				this.dMotor.ServoOff();
			}

		}

		/// <summary>
		/// Moves motor to specified position
		/// </summary>
		/// <param name="Pos"></param>
		/// <returns></returns>
		public bool Goto(double Pos)
		{
			// In simulation, motion calls report success without moving anything.
			if (Simulation)
				return true;
			if (this.bInitialSuccess)
			{
				return this.dMotor.Goto(Pos);
			}
			else
				return false;
		}

		/// <summary>
		/// Moves all motors to TargetPos and SlaveTargetPos
		/// </summary>
		/// <param name="SlaveMotor"></param>
		/// <param name="TargetPos"></param>
		/// <param name="SlaveTargetPos"></param>
		/// <returns></returns>
		public bool LinearMove(YHMotor SlaveMotor, double TargetPos, double SlaveTargetPos)
		{
			if (Simulation)
			{
				return true;
			}

			if (this.bInitialSuccess)
				return this.dMotor.LinearMove(SlaveMotor.dMotor, TargetPos, SlaveTargetPos);
			else
				return false;
		}
		/// <summary>
		/// Performs a homing of the motor
		/// </summary>
		/// <returns></returns>
		public bool Home()
		{
			if (Simulation)
				return true;
			if (this.bInitialSuccess)
			{
				return this.dMotor.Home();
			}
			else
				return false;
		}

		/// <summary>
		/// Resets motor position to zero
		/// </summary>
		/// <returns></returns>
		public void HomeReset()
		{
			if (this.bInitialSuccess)
			{

				this.dMotor.HomeReset();
			}
		}
		/// <summary>
		/// Stops the current motor motion
		/// </summary>
		public void Stop()
		{

			if (this.bInitialSuccess)
				this.dMotor.Stop();
		}

		/// <summary>
		/// Stops the current motor motion of the motor and its slave motors
		/// </summary>
		public void FastStop()
		{

			if (this.bInitialSuccess)
				this.dMotor.FastStop();
		}

		/// <summary>
		/// Jogs the motor in the positive direction 
		/// </summary>
		public void JogP()
		{

			if (this.bInitialSuccess)
				this.dMotor.JogP();
		}

		/// <summary>
		/// Jogs the motor in the negative direction 
		/// </summary>
		public void JogN()
		{

			if (this.bInitialSuccess)
				this.dMotor.JogN();
		}

		/// <summary>
		/// Reset any motor motion errors
		/// </summary>
		public void AlarmReset()
		{

			if (this.bInitialSuccess)
				this.dMotor.AlarmReset();
		}

		/// <summary>
		/// Latches the current position of the motor in an
		/// internal capture buffer. Resets LatchComplete flag
		/// </summary>
		public void TriggerManual()
		{

			if (this.bInitialSuccess)
				this.dMotor.TriggerManual();
		}
		/// <summary>
		/// Initializes the automatic position capture
		/// </summary>
		/// <param name="bOn"></param>
		public void TriggerAuto(bool bOn)
		{

			if (this.bInitialSuccess)
				this.dMotor.TriggerAuto(bOn);
		}
		/// <summary>
		/// Couples two or more motors to each other
		/// </summary>
		/// <param name="MasterMotor"></param>
		public void Couple(YHMotor MasterMotor)
		{

			if (this.bInitialSuccess)
				this.dMotor.Couple(MasterMotor.dMotor);
		}
		/// <summary>
		/// Decouples two or more motors to each other
		/// </summary>
		public void Decouple()
		{

			if (this.bInitialSuccess)
				this.dMotor.Decouple();
		}
		/// <summary>
		/// Refreshes connected object and updates state
		/// </summary>
		public override void Refresh()
		{
			if (this.bInitialSuccess)
			{
				this.dMotor.Refresh();
				if (this.Brake != null)//如果有刹车
				{
					// The brake is released only while the drive is servo-on with no alarm and no
					// emergency stop; otherwise it is applied and the next release is re-armed.
					if (this.GetAxisIOState().ALM == true || this.GetAxisIOState().EMG == true
						|| this.GetAxisIOState().SVON == false)
					{
						this.bCheckBrakeOn = true;
						this.Brake.Off();
					}
					else
					{
						// bCheckBrakeOn makes sure only one delayed release thread is started for
						// each return to the healthy state.
						if (this.bCheckBrakeOn)
						{
							//启用线程
							new Thread(BrakeOn).Start();
							this.bCheckBrakeOn = false;
						}

					}
				}

			}
			else
			{
				if (!Simulation)
					SDKPara.Arm.ShowAlarm("1002", "Motor initialization failed! " + "Name=" + '\"' + Name + '\"' + " Port=" + '\"' + Port + '\"');
			}

		}
		/// <summary>
		/// 开启线程（延迟0.5s打开刹车附属电机）
		/// </summary>
		private void BrakeOn()
		{
			// Waits 500 ms after servo on before releasing the brake, so torque is present first;
			// this runs off the UI thread, and a fault that Refresh sees during the wait re-arms
			// bCheckBrakeOn and keeps the brake on.
			Thread.Sleep(500);
			if (!this.bCheckBrakeOn)
				this.Brake.On();
		}
		/// <summary>
		/// Returns the axis current position
		/// </summary>
		/// <returns></returns>
		public double GetPos()
		{

			if (this.bInitialSuccess)
			{
				return this.dMotor.GetPos();
			}
			else
				return 0;
		}
		/// <summary>
		/// Returns the encode current position
		/// </summary>
		/// <returns></returns>
		public double GetEncPos()
		{

			if (this.bInitialSuccess)
			{
				return this.dMotor.GetEncPos();
			}
			else
				return 0;
		}
		/// <summary>
		/// 获取当前速度
		/// </summary>
		/// <returns></returns>
		public double GetWorkSpeed()
		{
			if (this.bInitialSuccess)
			{
				return this.dMotor.GetWorkSpeed();
			}
			else
				return WorkSpeed;

		}
		/// <summary>
		/// Returns the axis motion state
		/// </summary>
		/// <returns></returns>
		public MotionState GetMotionState()
		{

			if (this.bInitialSuccess)
				return this.dMotor.GetMotionState();
			else
				return new MotionState();
		}
		/// <summary>
		/// Returns the axis I/O state
		/// </summary>
		/// <returns></returns>
		public AxisIOState GetAxisIOState()
		{

			if (this.bInitialSuccess)
				return this.dMotor.IOState;
			else
				return new AxisIOState();
		}
		/// <summary>
		/// Returns the axis is busy or not
		/// </summary>
		/// <returns></returns>
		public bool GetBusy()
		{

			if (this.bInitialSuccess)
				return this.dMotor.GetBusy();
			else
				return false;
		}
		/// <summary>
		/// Returns the axis homing state
		/// </summary>
		/// <returns></returns>
		public bool GetHoming()
		{

			if (this.bInitialSuccess)
				return this.dMotor.GetHoming();
			else
				return false;
		}

		#endregion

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
			this.Name = "Motor";
			this.Size = new System.Drawing.Size(159, 64);
			this.ResumeLayout(false);

		}
	}
}
