/*
 * Drives one servo or stepper axis on the field bus through MotorBaseInterface. Logical positions
 * become controller counts as value × 1000 ÷ GearRatio for commands and ÷ EncGearRatio for
 * feedback. Initial brings up the shared library and bus once, derives the axis number from Port,
 * and writes axis parameters from fields the setters filled beforehand. Goto, LinearMove and Home
 * are polled: each call advances the work one step and returns true only when it is done. GetBusy
 * and Refresh copy the controller's status bits into MState and IOState, which the polling methods
 * and homing steps test.
 */
using JabilSDK;
using System;
using System.Collections;

namespace YHData
{
    class AdlinkEtherCAT_Motor : MotorBaseInterface
    {
        private short CardID = 0;
        const short BusNo = 0;

        public override bool Initial(string Port)
        {
            AdlinkEtherCAT_Bus.Open();
            try
            {
                // The bus is brought up only once while any object uses it, and the shared SDKPara
                // flags record that. A failed start is not retried until the last user is disposed,
                // because bConnectNETMotion is set even when the start fails.
                if (!SDKPara.bConnectNETMotion)
                {
                    APS168_W64.APS168.APS_stop_field_bus(CardID, BusNo);
                    if (!SDKPara.bAPSInitial)
                    {
                        int Id = 0;
                        if (APS168_W64.APS168.APS_initial(ref Id, 0) == 0)
                        {
                            SDKPara.bAPSInitial_Ok = true;
                            SDKPara.bAPSInitial = true;
                        }
                    }
                    if (SDKPara.bAPSInitial_Ok && APS168_W64.APS168.APS_start_field_bus(CardID, BusNo, 1500) == 0)
                    {
                        SDKPara.bConnectNETMotion_Ok = true;

                    }
                    SDKPara.bConnectNETMotion = true;
                }
                // Port "053" gives module 5 and axis 3; axis digits 4 to 9 are rejected, as are
                // other lengths and non-digit text.
                if (SDKPara.bConnectNETMotion_Ok && Port.Length == 3)
                {
                    int Module = Convert.ToInt16(Port.Substring(0, 2));
                    int AxisNo = Convert.ToInt16(Port.Substring(2, 1));
                    if (AxisNo < 4)
                    {
                        // Each module takes four numbers after 1500, so module 5 and axis 3 give
                        // 1500 + 20 + 3 = 1523.
                        AxisID = (1500 + Module * 4) + AxisNo;
                        // Every parameter write is OR-ed into bError, so one failed write makes
                        // Initial return false, although the later writes still run.
                        bool bError = false;
                        // The Invert, IsStepMotor and PulseMode fields are read here, and their
                        // setters only store them, so those setters must run before Initial to
                        // reach the controller.
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 0, Convert.ToInt16(InvertEL)) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 1, Convert.ToInt16(InvertORG)) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 4, IsStepMotor ? 0 : 1) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 83, 0) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 512, Convert.ToInt16(InvertEncPos)) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 2, 0) != 0;


                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 128, 2) != 0;
                        // A PulseMode with no case here writes nothing for parameter 129 and
                        // leaves bError unchanged.
                        switch (PulseMode)
                        {
                            case PulseModeType.FW_REV:
                                bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 129, 6) != 0;
                                break;
                            case PulseModeType.PHA_PHB:
                                bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 129, 4) != 0;
                                break;
                            case PulseModeType.PLSminus_PLSplus:
                                bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 129, 0) != 0;
                                break;
                        }
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 513, IsStepMotor ? 1 : 2) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 132, 40000) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 274, 40000) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 32, 0) != 0;

                        // Each rate is the converted speed divided by Tacc or Tdec, so 20000 / 0.2
                        // gives 100000. A time of zero makes the value infinite, Convert.ToInt32
                        // then throws OverflowException, and the catch returns false.
                        double VR = MMSToPPS(WorkSpeed);
                        double ACC = VR / Tacc;
                        double DEC = VR / Tdec;

                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 33, Convert.ToInt32(ACC)) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 34, Convert.ToInt32(DEC)) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 35, 0) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 8, 2) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 9, 2) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 16, 26) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 17, HomeDir ? 1 : 0) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 24, 0) != 0;
                        bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 26, 0) != 0;




                        if (!bError)
                        {
                            return true;
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
            // Reached on a bus that did not start, a bad Port, a failed parameter write or any
            // exception.
            return false;
        }

        public override void Dispose()
        {
            // The bus and the card are shared by every input, output and motor object, so only
            // the last one to go stops and closes them.
            if (AdlinkEtherCAT_Bus.Close())
            {
                APS168_W64.APS168.APS_stop_field_bus(CardID, BusNo);
                APS168_W64.APS168.APS_close();
            }

        }

        public override void SetSpeedRatio(double mRatio)
        {
            SpeedRatio = mRatio;
        }

        public override void SetMaxSpeed(double mSpeed)
        {
            MaxSpeed = mSpeed;
        }


        /// <summary>
        /// Caps a speed already converted by MMSToPPS at MaxSpeed converted the same way, so both
        /// sides are compared in the same units.
        /// </summary>
        private double GetRealSpd(double mSpeed)
        {
            double mMax_PPS = MMSToPPS(MaxSpeed);
            if (mSpeed > mMax_PPS)
                return mMax_PPS;
            return mSpeed;
        }

        /// <summary>
        /// WorkSpeed is capped at MaxSpeed and stored, then both rates are rewritten. The
        /// controller holds the rates as values derived from WorkSpeed, so they would otherwise
        /// keep the old speed's values.
        /// </summary>
        public override void SetSpeed(double mSpeed)
        {
            if (mSpeed > MaxSpeed)
            {
                WorkSpeed = MaxSpeed;
            }
            else
            {
                WorkSpeed = mSpeed;
            }


            SetAcceleration(Tacc);
            SetDeceleration(Tdec);
        }

        public override void SetAcceleration(double mAcceleration)
        {
            Tacc = mAcceleration;

            // Only the rate goes to the controller here; the speed itself is sent with each move
            // command. The return code is ignored, and a zero time throws OverflowException to the
            // caller.
            double VR = MMSToPPS(WorkSpeed);
            double ACC = VR / mAcceleration;
            APS168_W64.APS168.APS_set_axis_param(AxisID, 33, Convert.ToInt32(ACC));
        }

        public override void SetDeceleration(double mDeceleration)
        {
            Tdec = mDeceleration;
            double VR = MMSToPPS(WorkSpeed);
            double DEC = VR / Tdec;
            APS168_W64.APS168.APS_set_axis_param(AxisID, 34, Convert.ToInt32(DEC));
        }

        public override void SetHomeDir(bool HomeDirection)
        {
            HomeDir = HomeDirection;
            // Unlike the Invert and PulseMode setters, this writes straight to the controller, so
            // it takes effect without another Initial.
            APS168_W64.APS168.APS_set_axis_param(AxisID, 17, HomeDir ? 1 : 0);
        }

        public override void SetMoveDir(bool MoveDirection)
        {
            this.MoveDir = MoveDirection;
        }

        /// <summary>
        /// Keeps WorkSpeed × GearRatio constant, so WorkSpeed 10 at ratio 1 becomes 5 at ratio 2.
        /// SetSpeed then caps the result and refreshes the rates.
        /// </summary>
        public override void SetGearRatio(double mGearRatio)
        {
            double tmpSpd = WorkSpeed * GearRatio;
            GearRatio = mGearRatio;
            SetSpeed(tmpSpd / GearRatio);
        }

        public override void SetEncoderGearRatio(double mEncoderGearRatio)
        {
            EncGearRatio = mEncoderGearRatio;
        }

        /// <summary>
        /// Sets the controller's command position, truncated toward zero, so 12.5 at GearRatio 2
        /// becomes 6250 counts; DestPos is cleared.
        /// </summary>
        public override void SetPos(double Pos) //set Logic Pos 
        {
            double RealPos = Pos / GearRatio;   // mm
            APS168_W64.APS168.APS_set_command(AxisID, (int)(RealPos * 1000));
            DestPos = 0;

        }

        /// <summary>
        /// Sets the feedback position through EncGearRatio as the inverse of GetEncPos, so 3 at
        /// ratio 1.5 becomes 2000 counts.
        /// </summary>
        public override void SetEncPos(double RealPos) //set Real Pos
        {
            double Pos = RealPos / EncGearRatio;    // mm
            APS168_W64.APS168.APS_set_position(AxisID, (int)(Pos * 1000));
        }

        /// <summary>
        /// Stored only; Home converts these values and caps them again through GetRealSpd at step 1
        /// and step 10.
        /// </summary>
        public override void SetHomeHighSpd(double mSpeed)
        {
            if (mSpeed > MaxSpeed)
            {
                HomeHighSpd = MaxSpeed;
            }
            else
            {
                HomeHighSpd = mSpeed;
            }
        }

        public override void SetHomeLowSpd(double mSpeed)
        {
            if (mSpeed > MaxSpeed)
            {
                HomeLowSpd = MaxSpeed;
            }
            else
            {
                HomeLowSpd = mSpeed;
            }
        }

        public override void SetHomePos(double mPos)
        {
            HomePos = mPos;
        }

        public override void SetHomeDelay(int mDelayTM)
        {
            HomeDelay = mDelayTM;
        }

        public override void SetInvertEL(bool mInvert)
        {
            InvertEL = mInvert;
        }

        public override void SetInvertORG(bool mInvert)
        {
            InvertORG = mInvert;
        }

        public override void SetInvertComPos(bool mInvert)
        {
            InvertComPos = mInvert;
        }

        public override void SetInvertEncPos(bool mInvert)
        {
            InvertEncPos = mInvert;
        }

        public override void SetPulseMode(PulseModeType mMode)
        {
            PulseMode = mMode;
        }

        public override void SetTriggerStartPos(double mTriggerStartPos)
        {
            TriggerStartPos = mTriggerStartPos;
        }

        public override void SetTriggerEndPos(double mTriggerEndPos)
        {
            TriggerEndPos = mTriggerEndPos;
        }

        public override void SetTriggerDis(double mTriggerDis)
        {
            TriggerDis = mTriggerDis;
        }

        /// <summary>
        /// Limits are converted to counts like positions. With InvertComPos the values are negated
        /// and swapped, so parameter 10 still gets the lower bound. PLimit 100 and NLimit -5 at
        /// ratio 1 give 10 = -100000 and 11 = 5000 when inverted, or 10 = -5000 and 11 = 100000
        /// otherwise.
        /// </summary>
        public override void SetSoftLimit(double PLimit, double NLimit)
        {
            bool bError = false;
            int Pos = Convert.ToInt32((PLimit * 1000) / GearRatio);
            int Neg = Convert.ToInt32((NLimit * 1000) / GearRatio);
            if (InvertComPos)
            {
                bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 10, -Pos) != 0;
                bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 11, -Neg) != 0;
            }
            else
            {
                bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 10, Neg) != 0;
                bError |= APS168_W64.APS168.APS_set_axis_param(AxisID, 11, Pos) != 0;
            }

        }

        public override void SetUseHomeSensor(bool mUseHomeSensor)
        {
            UseHomeSensor = mUseHomeSensor;
        }

        public override void ServoOn()
        {
            APS168_W64.APS168.APS_set_servo_on(AxisID, 1);
        }

        public override void ServoOff()
        {
            APS168_W64.APS168.APS_set_servo_on(AxisID, 0);
        }

        /// <summary>
        /// Call this repeatedly until it returns true. While LockPos returns false, an idle axis
        /// gets a new absolute move and a busy one has DestPos set from its encoder, and the result
        /// is false. Otherwise the result is true only when the command position is within 5 ×
        /// GearRatio thousandths of Pos and SMV is clear.
        /// </summary>
        public override bool Goto(double Pos)
        {
            // The target is negated for InvertComPos and GetPos negates it back, so the finish
            // test compares against Pos itself. Pos 10 at ratio 2 with inversion is sent as -5000
            // counts and read back as 10.
            double RealGotoPos = InvertComPos ? -Pos : Pos;
            double speed = MMSToPPS(WorkSpeed);
            // SpeedRatio is a percentage, so 50 halves the speed before GetRealSpd caps it.
            speed = speed * (SpeedRatio / 100);
            speed = GetRealSpd(speed);
            if (!LockPos(Convert.ToInt32(RealGotoPos * 1000)))  // is Move finish
            {
                double Res = RealGotoPos / GearRatio;
                // GetBusy refreshes MState from the controller; the finish test in the other
                // branch reads MState as the last Refresh left it.
                if (!GetBusy())
                {
                    APS168_W64.APS168.APS_absolute_move(AxisID, (int)(Res * 1000), (int)speed);
                }
                else
                {
                    DestPos = Convert.ToInt32(((GetEncPos() / GearRatio) * 1000));
                }

                return false;
            }
            else
            {
                // At GearRatio 1 the tolerance is 5 thousandths, which is 0.005 in position units.
                if (Math.Abs(GetPos() * 1000 - (Pos) * 1000) < 5 * GearRatio && !MState.SMV)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Runs a two-axis interpolated move at this axis's speed. Both axes must be idle before it
        /// starts. The slave target is scaled by the slave's own GearRatio.
        /// </summary>
        public override bool LinearMove(MotorBaseInterface Slave, double TargetPos, double SlaveTargetPos)
        {
            // This polls like Goto, but the move starts only when both axes are idle. While either
            // axis is busy, both DestPos values are set from their encoders.
            if (!LockPos(Convert.ToInt32(TargetPos * 1000)))  // is Move finish
            {
                if (!GetBusy() && !Slave.GetBusy())
                {
                    double speed = MMSToPPS(WorkSpeed);
                    speed = speed * (SpeedRatio / 100);
                    speed = GetRealSpd(speed);

                    double Res = (TargetPos / GearRatio) * 1000;
                    double Res2 = (SlaveTargetPos / Slave.GearRatio) * 1000;


                    // Axis and Pos are passed as references to their first elements with a count
                    // of 2, so both arrays must list this axis first and the slave second.
                    int[] Axis = new int[] { AxisID, Slave.GetAxisID() };
                    int[] Pos = new int[] { (int)Res, (int)Res2 };

                    APS168_W64.APS168.APS_absolute_linear_move(2, ref Axis[0], ref Pos[0], (int)speed);
                }
                else
                {
                    DestPos = Convert.ToInt32(((GetEncPos() / GearRatio) * 1000));
                    Slave.DestPos = Convert.ToInt32(((Slave.GetEncPos() / Slave.GearRatio) * 1000));
                }

                return false;
            }


            bool Finish = false;
            bool Finish2 = false;
            // Unlike Goto, completion uses the encoder positions of both axes, each with its own 5
            // × GearRatio tolerance and SMV as the last Refresh left it.
            if (Math.Abs(GetEncPos() * 1000 - (TargetPos) * 1000) < 5 * GearRatio && !MState.SMV)
            {
                Finish = true;
            }
            if (Math.Abs(Slave.GetEncPos() * 1000 - (SlaveTargetPos) * 1000) < 5 * Slave.GearRatio && !Slave.MState.SMV)
            {
                Finish2 = true;
            }
            if (Finish && Finish2)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Call this repeatedly after HomeReset; each call runs one step of the sequence in
        /// iHomeTask and returns true only at step 15. Steps 1 and 10 start the controller's home
        /// move at high and then low speed, steps 2 and 4 watch the sensor, and step 3 backs off
        /// from it. Steps 11 to 14 wait, zero the positions and move out by HomePos. A value with
        /// no case, such as 0, changes nothing and returns false.
        /// </summary>
        public override bool Home()
        {
            IsHoming = true;

            switch (iHomeTask)
            {
                case 1:
                    double HomeHigh_PPS = MMSToPPS(HomeHighSpd);
                    HomeHigh_PPS = GetRealSpd(HomeHigh_PPS);
                    APS168_W64.APS168.APS_set_axis_param(AxisID, 21, (int)HomeHigh_PPS);
                    APS168_W64.APS168.APS_set_axis_param(AxisID, 25, (int)HomeHigh_PPS);


                    // Each rate is the homing speed divided by 0.1, so 20000 gives 200000. These
                    // values overwrite the working rates, which step 14 rebuilds from Tacc and
                    // Tdec.
                    double Acc = HomeHigh_PPS / 0.1;
                    double Dec = HomeHigh_PPS / 0.1;


                    APS168_W64.APS168.APS_set_axis_param(AxisID, 33, Convert.ToInt32(Acc));
                    APS168_W64.APS168.APS_set_axis_param(AxisID, 34, Convert.ToInt32(Dec));
                    // The home mode follows UseHomeSensor; step 10 writes the same choice.
                    APS168_W64.APS168.APS_set_axis_param(AxisID, 16, UseHomeSensor ? 4 : 5);
                    APS168_W64.APS168.APS_home_move(AxisID);
                    iHomeTask++;
                    break;
                case 2:
                    // The watched sensor is ORG when a home sensor is used; otherwise it is PEL
                    // when HomeDir is false and MEL when it is true. This step repeats while the
                    // sensor is inactive. Once it is active, the move stops and both positions are
                    // zeroed there.
                    bool bError2 = UseHomeSensor && IOState.ORG;
                    bError2 |= !UseHomeSensor && (!HomeDir && IOState.PEL || HomeDir && IOState.MEL);
                    if (bError2)
                    {
                        APS168_W64.APS168.APS_stop_move(AxisID);
                        SetPos(0);
                        SetEncPos(0);
                        iHomeTask++;
                    }

                    break;
                case 3:
                    // Moves one unit off the sensor. Together with Goto's own negation, the
                    // controller target is negative when HomeDir is false and positive when it is
                    // true, whatever InvertComPos is. For example, HomeDir false with InvertComPos
                    // true calls Goto(1), which is sent as -1.
                    if (!HomeDir ? Goto(InvertComPos ? 1 : -1) : Goto(!InvertComPos ? 1 : -1))
                    {
                        iHomeTask++;
                    }
                    break;
                case 4:

                    // If the sensor is still active after the back-off, the positions are zeroed
                    // again and step 3 moves one more unit; otherwise homing resumes at step 10.
                    bool bError4 = UseHomeSensor && IOState.ORG;
                    bError4 |= !UseHomeSensor && (!HomeDir && IOState.PEL || HomeDir && IOState.MEL);
                    if (bError4)
                    {
                        SetPos(0);
                        SetEncPos(0);
                        iHomeTask = 3;
                    }
                    else
                    {
                        iHomeTask = 10;
                    }
                    break;
                case 10:
                    double HomeLow_PPS = MMSToPPS(HomeLowSpd);
                    HomeLow_PPS = GetRealSpd(HomeLow_PPS);
                    // Only parameter 21 is rewritten here; parameter 25 and both rates keep step
                    // 1's high-speed values.
                    APS168_W64.APS168.APS_set_axis_param(AxisID, 21, (int)HomeLow_PPS);
                    APS168_W64.APS168.APS_set_axis_param(AxisID, 16, UseHomeSensor ? 4 : 5);
                    APS168_W64.APS168.APS_home_move(AxisID);
                    iHomeTask++;
                    break;
                case 11:
                    // HMV holds what the last Refresh read, and this step waits until it clears.
                    if (!MState.HMV)
                    {
                        SetPos(0);
                        SetEncPos(0);
                        tmHome.Restart();
                        iHomeTask++;
                    }
                    break;

                case 12:
                    // tmHome was restarted at step 11, so the positions are zeroed again once
                    // HomeDelay has passed since the home move ended.
                    if (tmHome.On(HomeDelay))
                    {
                        SetPos(0);
                        SetEncPos(0);
                        iHomeTask++;
                    }

                    break;
                case 13:
                    // Moves HomePos away from the new zero with the same sign rule as step 3: the
                    // controller target is -HomePos when HomeDir is false and +HomePos when it is
                    // true.
                    if (!HomeDir ? Goto(InvertComPos ? HomePos : -HomePos) : Goto(InvertComPos ? -HomePos : HomePos))
                    {
                        tmHome.Restart();

                        iHomeTask++;
                    }
                    break;
                case 14:
                    if (tmHome.On(HomeDelay))
                    {
                        SetPos(0);
                        SetEncPos(0);
                        // Restores the rates that step 1 overwrote.
                        SetAcceleration(Tacc);
                        SetDeceleration(Tdec);
                        IsHomeOk = true;
                        iHomeTask++;
                    }


                    break;
                case 15:
                    // The sequence stays at step 15, so later calls keep returning true until
                    // HomeReset.
                    IsHoming = false;
                    return true;


            }
            return false;
        }

        /// <summary>
        /// Clears IsHomeOk and rewinds the sequence to step 1; Stop and FastStop call this when
        /// they interrupt a homing run.
        /// </summary>
        public override void HomeReset()
        {
            IsHomeOk = false;
            iHomeTask = 1;
        }

        public override void JogP()
        {
            double speed = MMSToPPS(WorkSpeed);
            speed = speed * (SpeedRatio / 100);
            speed = GetRealSpd(speed);
            // When MoveDir is true, JogP runs in the positive count direction and JogN in the
            // negative; false swaps them.
            APS168_W64.APS168.APS_velocity_move(AxisID,
                MoveDir ? ((int)speed) :
                -((int)speed));

        }

        public override void JogN()
        {
            double speed = MMSToPPS(WorkSpeed);
            speed = speed * (SpeedRatio / 100);
            speed = GetRealSpd(speed);
            APS168_W64.APS168.APS_velocity_move(AxisID,
                MoveDir ? -((int)speed) :
                ((int)speed));
        }

        public override void Stop()
        {
            // Interrupting homing rewinds it, so the next Home call starts again at step 1 with
            // IsHomeOk false.
            if (IsHoming)
            {
                IsHoming = false;
                HomeReset();
            }
            APS168_W64.APS168.APS_stop_move(AxisID);
            // DestPos is kept in counts, computed as encoder position ÷ GearRatio × 1000.
            DestPos = Convert.ToInt32(((GetEncPos() / GearRatio) * 1000));

        }

        public override void FastStop()
        {
            if (IsHoming)
            {
                IsHoming = false;
                HomeReset();
            }
            APS168_W64.APS168.APS_emg_stop(AxisID);
            // SetPos takes logical units, as GetEncPos returns them.
            SetPos(GetEncPos());
            DestPos = Convert.ToInt32(((GetEncPos() / GearRatio) * 1000));
        }

        public override void AlarmReset()
        {
            APS168_W64.APS168.APS_reset_field_bus_alarm(AxisID);
        }

        /// <summary>
        /// Gears this axis to the master, axis parameter 96, so that it follows the master's moves.
        /// </summary>
        public override void Couple(MotorBaseInterface master)
        {
            APS168_W64.APS168.APS_set_axis_param(AxisID, 96, master.GetAxisID());
            APS168_W64.APS168.APS_start_gear(AxisID, 1);
        }

        public override void Decouple()
        {
            APS168_W64.APS168.APS_start_gear(AxisID, 0);
        }

        public override void TriggerManual()
        {
            // Channel is (AxisID - 1500) mod 4, which is the axis digit from Port, so AxisID 1523
            // gives 3. Each channel uses its own parameter, 20 plus the channel.
            int Channel = (AxisID - 1500) % 4;
            switch (Channel)
            {
                case 0:
                    APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 20, 1000);
                    break;
                case 1:
                    APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 21, 1000);
                    break;
                case 2:
                    APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 22, 1000);
                    break;
                case 3:
                    APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 23, 1000);
                    break;
            }


            APS168_W64.APS168.APS_set_field_bus_trigger_manual(CardID, BusNo, 0, Channel);


        }

        public override void TriggerAuto(bool bOn)
        {

            int Channel = (AxisID - 1500) % 4;
            if (bOn)
            {
                // Each channel sets its own parameter group, numbered channel, 4 + channel, 8 +
                // channel, 20 + channel and 24 + channel.
                switch (Channel)
                {
                    case 0:
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 0, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 4, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 8, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 20, 1000);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 24, 0);
                        break;
                    case 1:
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 1, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 5, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 9, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 21, 1000);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 25, 0);
                        break;
                    case 2:
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 2, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 6, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 10, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 22, 1000);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 26, 0);
                        break;
                    case 3:
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 3, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 7, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 11, 1);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 23, 1000);
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 27, 0);
                        break;
                }

                // Start, end and spacing are converted to counts, and the trigger count is the
                // span over the spacing, truncated. Start 10, end 20 and spacing 0.5 at ratio 1
                // give 10000, 20000, 500 and 20 triggers.
                double TriggerStart = (TriggerStartPos * 1000) / GearRatio;
                double TriggerEnd = (TriggerEndPos * 1000) / GearRatio;
                double TriggerDis = (this.TriggerDis * 1000) / GearRatio;

                double TriggerCount = (TriggerEnd - TriggerStart) / TriggerDis;

                APS168_W64.APS168.APS_set_field_bus_trigger_linear(CardID, BusNo, 0, 0,
                    (int)TriggerStart, (int)TriggerCount, (int)TriggerDis);
            }
            else
            {
                // Turning off writes 0 only to parameter 4 + channel; the other parameters keep
                // the values set when turning on.
                switch (Channel)
                {
                    case 0:
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 4, 0);
                        break;
                    case 1:
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 5, 0);
                        break;
                    case 2:
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 6, 0);
                        break;
                    case 3:
                        APS168_W64.APS168.APS_set_field_bus_trigger_param(CardID, BusNo, 0, 7, 0);
                        break;
                }
            }


        }

        /// <summary>
        /// Returns the command position in logical units, so -5000 counts at GearRatio 2 is -10,
        /// reported as 10 when InvertComPos is set.
        /// </summary>
        public override double GetPos()
        {
            int Pos = 0;
            APS168_W64.APS168.APS_get_command(AxisID, ref Pos);
            double mPos = ((double)Pos / 1000) * GearRatio;
            return InvertComPos ? -mPos : mPos;
        }

        public override double GetEncPos()
        {
            int EncPos = 0;
            APS168_W64.APS168.APS_get_position(AxisID, ref EncPos);
            // Encoder position scaled by EncGearRatio, with no InvertComPos negation.
            return ((double)EncPos / 1000) * EncGearRatio;
        }

        public override double GetWorkSpeed()
        {
            return WorkSpeed;
        }

        public override double GetAcceleration()
        {
            return Tacc;
        }

        public override double GetDeceleration()
        {
            return Tdec;
        }

        /// <summary>
        /// Reads the controller's parameter rather than the HomeDir field, so it reflects the last
        /// value written by Initial or SetHomeDir.
        /// </summary>
        public override bool GetHomeDirection()
        {
            int HomeDir = 0;
            APS168_W64.APS168.APS_get_axis_param(AxisID, 17, ref HomeDir);
            return HomeDir != 0;
        }

        public override bool GetMoveDirection()
        {
            return MoveDir;
        }

        public override double GetGearRatio()
        {
            return GearRatio;
        }

        public override double GetEncoderGearRatio()
        {
            return EncGearRatio;
        }

        public override MotionState GetMotionState()
        {
            return MState;
        }

        public override AxisIOState GetAxisIOState()
        {
            return IOState;
        }

        public override bool GetInvertEL()
        {
            return InvertEL;
        }

        public override bool GetInvertORG()
        {
            return InvertORG;
        }

        public override bool GetInvertComPos()
        {
            return InvertComPos;
        }

        public override bool GetInvertEncPos()
        {
            return InvertEncPos;
        }

        /// <summary>
        /// Refreshes the status first, so MState and IOState are current for the caller; busy means
        /// a normal move or a home move is running.
        /// </summary>
        public override bool GetBusy()
        {
            Refresh();
            return (MState.SMV || MState.HMV);
        }

        public override bool GetHoming()
        {
            return IsHoming;
        }

        public override void Refresh()
        {
            AxisIoStatus_Convert(APS168_W64.APS168.APS_motion_io_status(AxisID));
            AxisMoStatus_Convert(APS168_W64.APS168.APS_motion_status(AxisID));
        }
        private void AxisMoStatus_Convert(int MotionSts)
        {
            // BitConverter.GetBytes and BitArray put bit i of the status value at index i on a
            // little-endian machine, so status 0xC0 sets both HMV and SMV.
            byte[] bytesARY = BitConverter.GetBytes(MotionSts);
            BitArray NumBits = new BitArray(bytesARY);
            MState.HMV = NumBits[6];
            MState.SMV = NumBits[7];
        }
        private void AxisIoStatus_Convert(int IoState)
        {
            // Only the listed bits are copied; the other status bits are ignored.
            byte[] bytesARY = BitConverter.GetBytes(IoState);
            BitArray NumBits = new BitArray(bytesARY);
            IOState.ALM = NumBits[0];
            IOState.PEL = NumBits[1];
            IOState.MEL = NumBits[2];
            IOState.ORG = NumBits[3];
            IOState.EMG = NumBits[4];
            IOState.SVON = NumBits[7];
            IOState.SLP = NumBits[11];
            IOState.SLN = NumBits[12];



        }

    }
}
