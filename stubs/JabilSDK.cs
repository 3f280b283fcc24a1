// Stand-in for the host machine framework (JabilSDK), which cannot be had here. It holds only the
// members that the controls in src/ use, written from those callers; the host's alarm display is
// stood in by one line on standard output.
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace JabilSDK
{
    public enum MotionCardType { DNP_5154 }

    public enum Axis { X }

    public enum PulseModeType { OneHigh_OneLow, FW_REV, PHA_PHB, PLSminus_PLSplus }

    public struct MotionState
    {
        public bool HMV, SMV;
    }

    public struct AxisIOState
    {
        public bool ALM, PEL, MEL, ORG, EMG, SVON, SLP, SLN;
    }

    /// <summary>
    /// A control that the host places on a form, initialises, refreshes on a timer and disposes.
    /// </summary>
    public abstract class ControlBaseInterface : Label
    {
        private readonly ToolTip toolTip = new ToolTip();

        public bool Simulation { get; set; }

        public void SetToolTip(string text)
        {
            toolTip.SetToolTip(this, text);
        }

        public abstract void Initial();

        public abstract void DisposeObj();
    }

    public abstract class Input : ControlBaseInterface
    {
        public string Port { get; set; }
        public bool ReverseState { get; set; }
        public string IP { get; set; }
        public string FieldName { get; set; }
    }

    public abstract class Output : ControlBaseInterface
    {
        public string Port { get; set; }
        public bool ReverseState { get; set; }
        public string IP { get; set; }
        public string FieldName { get; set; }

        public abstract void On();

        public abstract void Off();
    }

    public abstract class Motor : ControlBaseInterface
    {
        public string Port { get; set; }
        public MotionCardType CardType { get; set; }
        public Axis AxisType { get; set; }
        public bool IsStepMotor { get; set; }
        public double SpeedRatio { get; set; }
        public double MaxSpeed { get; set; }
        public double WorkSpeed { get; set; }
        public double Tacc { get; set; }
        public double Tdec { get; set; }
        public bool MoveDir { get; set; }
        public bool HomeDir { get; set; }
        public double GearRatio { get; set; }
        public double EncGearRatio { get; set; }
        public bool InvertEncoder { get; set; }
        public PulseModeType PulseMode { get; set; }
        public bool InvertComPos { get; set; }
        public double SoftLimitN { get; set; }
        public double SoftLimitP { get; set; }
        public double HomeHighSpd { get; set; }
        public double HomeLowSpd { get; set; }
        public double HomePos { get; set; }
        public int HomeDelay { get; set; }
        public bool InvertEL { get; set; }
        public bool InvertORG { get; set; }
        public bool UseHomeSensor { get; set; }
        public Output Brake { get; set; }
    }

    /// <summary>
    /// A driver for one digital bit.
    /// </summary>
    public abstract class IOBaseInterface
    {
        public abstract bool Initial(string port, string ip, string fieldName);
        public abstract bool GetState();
        public abstract bool On();
        public abstract bool Off();
        public abstract void Dispose();

        public bool IsOn()
        {
            return GetState();
        }

        public bool IsOff()
        {
            return !GetState();
        }
    }

    /// <summary>
    /// A driver for one axis. Positions go to the card in thousandths of a millimetre divided by
    /// GearRatio.
    /// </summary>
    public abstract class MotorBaseInterface
    {
        public double GearRatio, EncGearRatio, Tacc, Tdec, WorkSpeed, MaxSpeed, SpeedRatio;
        public double HomeHighSpd, HomeLowSpd, HomePos, TriggerStartPos, TriggerEndPos, TriggerDis;
        public bool InvertEL, InvertORG, InvertComPos, InvertEncPos, IsStepMotor, HomeDir, MoveDir, UseHomeSensor;
        public int HomeDelay;
        public PulseModeType PulseMode;
        public int AxisID, DestPos, iHomeTask;
        public bool IsHoming, IsHomeOk;
        public MotionState MState;
        public AxisIOState IOState;
        public JTimer tmHome = new JTimer();

        public int GetAxisID()
        {
            return AxisID;
        }

        /// <summary>
        /// Converts a speed in mm/s to card counts per second.
        /// </summary>
        public double MMSToPPS(double speed)
        {
            return speed * 1000 / GearRatio;
        }

        /// <summary>
        /// True when the target is the one already locked in; otherwise locks it and answers false.
        /// </summary>
        public bool LockPos(int target)
        {
            if (target == DestPos)
                return true;
            DestPos = target;
            return false;
        }

        public abstract bool Initial(string port);
        public abstract void Dispose();
        public abstract void SetSpeedRatio(double ratio);
        public abstract void SetMaxSpeed(double speed);
        public abstract void SetSpeed(double speed);
        public abstract void SetAcceleration(double acceleration);
        public abstract void SetDeceleration(double deceleration);
        public abstract void SetHomeDir(bool direction);
        public abstract void SetMoveDir(bool direction);
        public abstract void SetGearRatio(double ratio);
        public abstract void SetEncoderGearRatio(double ratio);
        public abstract void SetPos(double pos);
        public abstract void SetEncPos(double pos);
        public abstract void SetHomeHighSpd(double speed);
        public abstract void SetHomeLowSpd(double speed);
        public abstract void SetHomePos(double pos);
        public abstract void SetHomeDelay(int delay);
        public abstract void SetInvertEL(bool invert);
        public abstract void SetInvertORG(bool invert);
        public abstract void SetInvertComPos(bool invert);
        public abstract void SetInvertEncPos(bool invert);
        public abstract void SetPulseMode(PulseModeType mode);
        public abstract void SetTriggerStartPos(double pos);
        public abstract void SetTriggerEndPos(double pos);
        public abstract void SetTriggerDis(double distance);
        public abstract void SetSoftLimit(double pLimit, double nLimit);
        public abstract void SetUseHomeSensor(bool use);
        public abstract void ServoOn();
        public abstract void ServoOff();
        public abstract bool Goto(double pos);
        public abstract bool LinearMove(MotorBaseInterface slave, double targetPos, double slaveTargetPos);
        public abstract bool Home();
        public abstract void HomeReset();
        public abstract void JogP();
        public abstract void JogN();
        public abstract void Stop();
        public abstract void FastStop();
        public abstract void AlarmReset();
        public abstract void Couple(MotorBaseInterface master);
        public abstract void Decouple();
        public abstract void TriggerManual();
        public abstract void TriggerAuto(bool on);
        public abstract double GetPos();
        public abstract double GetEncPos();
        public abstract double GetWorkSpeed();
        public abstract double GetAcceleration();
        public abstract double GetDeceleration();
        public abstract bool GetHomeDirection();
        public abstract bool GetMoveDirection();
        public abstract double GetGearRatio();
        public abstract double GetEncoderGearRatio();
        public abstract MotionState GetMotionState();
        public abstract AxisIOState GetAxisIOState();
        public abstract bool GetInvertEL();
        public abstract bool GetInvertORG();
        public abstract bool GetInvertComPos();
        public abstract bool GetInvertEncPos();
        public abstract bool GetBusy();
        public abstract bool GetHoming();
        public abstract void Refresh();
    }

    /// <summary>
    /// Measures the time since it was made or last restarted.
    /// </summary>
    public class JTimer
    {
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public void Restart()
        {
            watch.Restart();
        }

        public bool On(long milliseconds)
        {
            return watch.ElapsedMilliseconds >= milliseconds;
        }
    }

    public class Alarm
    {
        public void ShowAlarm(string code, string message)
        {
            Console.WriteLine("Alarm " + code + ": " + message);
        }
    }

    /// <summary>
    /// Flags that the card drivers share, so that the bus is brought up once while it is in use.
    /// </summary>
    public static class SDKPara
    {
        public static bool bAPSInitial, bAPSInitial_Ok;
        public static bool bConnectNETIO, bConnectNETIO_Ok;
        public static bool bConnectNETMotion, bConnectNETMotion_Ok;
        public static readonly Alarm Arm = new Alarm();
    }

    public static class SDKKernal
    {
        public static void ShowAlarm(string code)
        {
            SDKPara.Arm.ShowAlarm(code, null);
        }
    }
}
