/*
 * Builds a window of I/O, motor and cylinder controls, then runs the Windows Forms message loop
 * until it closes. The eight controls in the array are initialised once, refreshed together on
 * each tick and disposed on close. The cylinder is only placed on the panel and reaches the card
 * through four of those controls.
 */
using System;
using System.Windows.Forms;
using JabilSDK;
using YHData;

namespace Example
{
    /// <summary>
    /// Does the host's part for the controls: places them on TestForm, initialises them, refreshes
    /// them every 100 ms and disposes them on close, all on the stand-in card.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            var output = new YHOutput { Port = "00100" };
            var input = new YHInput { Port = "00100" };
            var offValve = new YHOutput { Port = "00102", Text = "Off valve" };
            var offSensor = new YHInput { Port = "00102", Text = "Off sensor" };
            var brake = new HYOverOutput { Port = "00103", Text = "Brake" };
            // The brake is in the array as well as in the motor, so the loops below initialise,
            // refresh and dispose it like the rest.
            ControlBaseInterface[] controls =
            {
                output, input, new HYOverOutput { Port = "00101" }, new HYOverInput { Port = "00101" },
                offValve, offSensor, brake, new YHMotor { Port = "010", Brake = brake },
            };
            var cylinder = new YHCylinder { CyOn_OB1 = output, CyOn_IB1 = input, CyOff_OB1 = offValve, CyOff_IB1 = offSensor };

            var form = new TestForm();
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(controls);
            panel.Controls.Add(cylinder);
            form.Controls.Add(panel);

            foreach (ControlBaseInterface control in controls)
                control.Initial();
            // A Windows Forms timer ticks on the UI thread, so each Refresh runs between UI events
            // and needs no Invoke.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) => { foreach (ControlBaseInterface control in controls) control.Refresh(); };
            timer.Start();
            // Stopping the timer first keeps any later tick from refreshing disposed controls.
            form.FormClosed += (sender, e) => { timer.Stop(); foreach (ControlBaseInterface control in controls) control.DisposeObj(); };
            Application.Run(form);
        }
    }
}
