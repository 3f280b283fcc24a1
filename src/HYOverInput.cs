/*
 * Shows one input channel as a form control and keeps a polled copy of its state. Initial creates
 * the hardware input unless Simulation is set. Refresh then reads it on each call, applies
 * ReverseState, and restarts tmrWaitState on every change, so the timed On and Off overloads can
 * check how long a state has lasted. When the control or one of its containers is placed, the
 * parent chain is searched for the owning form, whose text becomes Module.
 */
using JabilSDK;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace YHData
{
    public partial class HYOverInput : Input
    {

        private IOBaseInterface dInput;
        public string Module { get; private set; }

        private bool bNewState = false;
        private bool bOldState = false;
        private bool bInitialSuccess = false;

        private JTimer tmrWaitState = new JTimer();


        public HYOverInput()
        {
            InitializeComponent();
            Text = "Input";
            TextAlign = ContentAlignment.MiddleLeft;
            Size = new Size(180, 30);
        }

        public override void Initial()
        {
            SetToolTip("port:" + Port);
            if (Simulation)
            {

            }
            else
            {
                dInput = new AdlinkEtherCAT_Input();
                try
                {
                    // A false result or an exception both leave bInitialSuccess false, which
                    // Refresh then reports as an alarm.
                    if (dInput.Initial(Port, IP, FieldName))
                    {
                        bInitialSuccess = true;
                    }

                }
                catch (Exception)
                {
                }

            }
        }

        public override void DisposeObj()
        {
            try
            {
                // dInput stays null in simulation or before Initial, and the catch absorbs the
                // resulting exception.
                dInput.Dispose();
            }
            catch (Exception)
            {
            }

        }

        public override void Refresh()
        {
            if (bInitialSuccess)
            {
                bNewState = dInput.GetState();
                if (ReverseState)
                {
                    bNewState = !bNewState;
                }

            }
            else
            {
                // The alarm is raised on every Refresh call while initialisation has failed, and
                // bNewState keeps its last value.
                if (!Simulation)
                    SDKPara.Arm.ShowAlarm("1000", "Input initialization failed! Name=\"" + Name + "\" Port=\"" + Port + "\"");

            }

            if (bNewState != bOldState)
            {

                tmrWaitState.Restart();
                bOldState = bNewState;
            }
        }

        public bool GetInitialSuccess()
        {
            return bInitialSuccess;
        }

        public bool GetState()
        {
            return bOldState;
        }

        public bool On()
        {
            if (Simulation)
            {
                return true;
            }
            return bOldState;
        }

        public bool On(long timeToWait)
        {
            // In simulation this returns true once the timer has run timeToWait since the last
            // change; otherwise the live state and the timer must both agree.
            if (Simulation && tmrWaitState.On(timeToWait))
            {
                return true;
            }
            return bOldState && tmrWaitState.On(timeToWait);
        }

        public bool Off()
        {
            if (Simulation)
            {
                return false;
            }
            return !bOldState;
        }

        public bool Off(long timeToWait)
        {
            if (Simulation && tmrWaitState.On(timeToWait))
            {
                return false;
            }
            return !bOldState && tmrWaitState.On(timeToWait);
        }
        public bool TurnOn()
        {
            if (Simulation)
            {
                return true;
            }
            // dInput is an AdlinkEtherCAT_Input, whose On only reads the channel, so this returns
            // the raw state without ReverseState.
            return dInput.On();
        }

        public bool TurnOff()
        {
            if (Simulation)
            {
                return true;
            }
            return dInput.Off();
        }

        private void Input_ParentChanged(object sender, EventArgs e)
        {
            Control temp = this.Parent;
            while (temp != null)
            {
                // The walk stops at the nearest Form. If it ends at a container with no parent,
                // the handler is attached to that container, removing it first so repeated calls
                // keep one subscription.
                if (temp is Form tempForm)
                {
                    Module = tempForm.Text;
                    break;
                }
                else
                {
                    // A container not yet on a form tells this control when it joins one.
                    if (temp.Parent == null) { temp.ParentChanged -= Input_ParentChanged; temp.ParentChanged += Input_ParentChanged; }
                    temp = temp.Parent;
                }
            }
        }
    }
}
