// Stand-in for the ADLINK APS168 card API, a device that cannot be had here: one simulated card,
// written from the calls that the AdlinkEtherCAT_* classes make. 0 means success. Its digital
// outputs are wired back to the inputs of the same module and channel, and answer only while the
// fieldbus runs; its axes keep their parameters, command and feedback counts, and move at once to a
// target, or at a set speed until stopped.
using System.Collections.Generic;
using System.Diagnostics;

namespace APS168_W64
{
    public class APS168
    {
        private class AxisState
        {
            public readonly Dictionary<int, int> Params = new Dictionary<int, int>();
            public readonly Stopwatch Clock = new Stopwatch();
            public int Command, Position, Velocity;
            public double Carry;
            public bool ServoOn, Alarm, Org, Pel, Mel, Geared;

            public int Param(int number)
            {
                int value;
                Params.TryGetValue(number, out value);
                return value;
            }
        }

        private static readonly object Card = new object();
        private static readonly Dictionary<int, AxisState> Axes = new Dictionary<int, AxisState>();
        private static readonly Dictionary<int, int> Outputs = new Dictionary<int, int>();
        private static bool Running;

        private static AxisState Get(int axisId)
        {
            AxisState axis;
            if (!Axes.TryGetValue(axisId, out axis))
                Axes[axisId] = axis = new AxisState();
            return axis;
        }

        /// <summary>
        /// Brings every axis in a velocity move up to the present time.
        /// </summary>
        private static void Update()
        {
            foreach (KeyValuePair<int, AxisState> pair in Axes)
            {
                AxisState axis = pair.Value;
                if (axis.Velocity == 0)
                    continue;
                double counts = axis.Velocity * axis.Clock.Elapsed.TotalSeconds + axis.Carry;
                axis.Clock.Restart();
                int step = (int)counts;
                axis.Carry = counts - step;
                Shift(pair.Key, step);
            }
        }

        /// <summary>
        /// Moves an axis by a number of counts, and with it every axis geared to it. A move leaves
        /// the home sensor.
        /// </summary>
        private static void Shift(int axisId, int counts)
        {
            AxisState axis = Get(axisId);
            axis.Command += counts;
            axis.Position += counts;
            axis.Org = axis.Pel = axis.Mel = false;
            foreach (KeyValuePair<int, AxisState> pair in Axes)
                if (pair.Value.Geared && pair.Value.Param(96) == axisId)
                    Shift(pair.Key, counts);
        }

        /// <summary>
        /// False, with the alarm raised, when the servo is off.
        /// </summary>
        private static bool CanMove(AxisState axis)
        {
            if (!axis.ServoOn)
                axis.Alarm = true;
            return axis.ServoOn;
        }

        private static void MoveTo(int axisId, int target)
        {
            AxisState axis = Get(axisId);
            if (!CanMove(axis))
                return;
            axis.Position = axis.Command;
            Shift(axisId, target - axis.Command);
        }

        public static int APS_initial(ref int boardId, int mode)
        {
            return 0;
        }

        public static int APS_close()
        {
            Running = false;
            return 0;
        }

        public static int APS_start_field_bus(int boardId, int busNo, int startAxisId)
        {
            Running = true;
            return 0;
        }

        public static int APS_stop_field_bus(int boardId, int busNo)
        {
            Running = false;
            return 0;
        }

        public static int APS_set_field_bus_d_channel_output(int boardId, int busNo, int module, int channel, int value)
        {
            lock (Card)
            {
                if (!Running)
                    return -1;
                Outputs[module * 100 + channel] = value;
            }
            return 0;
        }

        public static int APS_get_field_bus_d_channel_output(int boardId, int busNo, int module, int channel, ref int value)
        {
            lock (Card)
            {
                if (!Running)
                    return -1;
                Outputs.TryGetValue(module * 100 + channel, out value);
            }
            return 0;
        }

        public static int APS_get_field_bus_d_channel_input(int boardId, int busNo, int module, int channel, ref int value)
        {
            return APS_get_field_bus_d_channel_output(boardId, busNo, module, channel, ref value);
        }

        public static int APS_set_axis_param(int axisId, int number, int value)
        {
            lock (Card)
                Get(axisId).Params[number] = value;
            return 0;
        }

        public static int APS_get_axis_param(int axisId, int number, ref int value)
        {
            lock (Card)
                value = Get(axisId).Param(number);
            return 0;
        }

        public static int APS_set_command(int axisId, int command)
        {
            lock (Card)
            {
                Update();
                Get(axisId).Command = command;
            }
            return 0;
        }

        public static int APS_get_command(int axisId, ref int command)
        {
            lock (Card)
            {
                Update();
                command = Get(axisId).Command;
            }
            return 0;
        }

        public static int APS_set_position(int axisId, int position)
        {
            lock (Card)
            {
                Update();
                Get(axisId).Position = position;
            }
            return 0;
        }

        public static int APS_get_position(int axisId, ref int position)
        {
            lock (Card)
            {
                Update();
                position = Get(axisId).Position;
            }
            return 0;
        }

        public static int APS_set_servo_on(int axisId, int on)
        {
            lock (Card)
                Get(axisId).ServoOn = on == 1;
            return 0;
        }

        public static int APS_absolute_move(int axisId, int position, int maxSpeed)
        {
            lock (Card)
            {
                Update();
                MoveTo(axisId, position);
            }
            return 0;
        }

        /// <summary>
        /// The axes and their targets are the first dimension items of the two arrays whose first
        /// elements are passed.
        /// </summary>
        public static unsafe int APS_absolute_linear_move(int dimension, ref int axisIds, ref int positions, int maxSpeed)
        {
            lock (Card)
            {
                Update();
                fixed (int* ids = &axisIds, targets = &positions)
                    for (int i = 0; i < dimension; i++)
                        MoveTo(ids[i], targets[i]);
            }
            return 0;
        }

        /// <summary>
        /// Keeps the axis moving at that many counts a second, the sign giving the direction.
        /// </summary>
        public static int APS_velocity_move(int axisId, int speed)
        {
            lock (Card)
            {
                Update();
                AxisState axis = Get(axisId);
                if (CanMove(axis))
                {
                    axis.Velocity = speed;
                    axis.Carry = 0;
                    axis.Clock.Restart();
                    Shift(axisId, 0);
                }
            }
            return 0;
        }

        public static int APS_stop_move(int axisId)
        {
            lock (Card)
            {
                Update();
                Get(axisId).Velocity = 0;
            }
            return 0;
        }

        public static int APS_emg_stop(int axisId)
        {
            return APS_stop_move(axisId);
        }

        /// <summary>
        /// Brings the axis onto its home sensor: the origin sensor in mode 4 (parameter 16), else
        /// the limit on the home side (parameter 17: 1 the negative one, 0 the positive one).
        /// </summary>
        public static int APS_home_move(int axisId)
        {
            lock (Card)
            {
                Update();
                AxisState axis = Get(axisId);
                if (CanMove(axis))
                {
                    axis.Velocity = 0;
                    axis.Org = axis.Param(16) == 4;
                    axis.Mel = !axis.Org && axis.Param(17) == 1;
                    axis.Pel = !axis.Org && axis.Param(17) == 0;
                }
            }
            return 0;
        }

        public static int APS_reset_field_bus_alarm(int axisId)
        {
            lock (Card)
                Get(axisId).Alarm = false;
            return 0;
        }

        /// <summary>
        /// Mode 1 makes the axis follow, count for count, the axis in its parameter 96; mode 0 ends
        /// that.
        /// </summary>
        public static int APS_start_gear(int axisId, int mode)
        {
            lock (Card)
            {
                Update();
                Get(axisId).Geared = mode == 1;
            }
            return 0;
        }

        /// <summary>
        /// Bit 0 alarm, 1 positive limit, 2 negative limit, 3 origin, 7 servo on.
        /// </summary>
        public static int APS_motion_io_status(int axisId)
        {
            lock (Card)
            {
                Update();
                AxisState axis = Get(axisId);
                return (axis.Alarm ? 1 : 0) | (axis.Pel ? 2 : 0) | (axis.Mel ? 4 : 0) | (axis.Org ? 8 : 0)
                    | (axis.ServoOn ? 128 : 0);
            }
        }

        /// <summary>
        /// Bit 7 while the axis moves.
        /// </summary>
        public static int APS_motion_status(int axisId)
        {
            lock (Card)
                return Get(axisId).Velocity != 0 ? 128 : 0;
        }

        public static int APS_set_field_bus_trigger_param(int boardId, int busNo, int module, int number, int value)
        {
            return 0;
        }

        public static int APS_set_field_bus_trigger_manual(int boardId, int busNo, int module, int channel)
        {
            return 0;
        }

        public static int APS_set_field_bus_trigger_linear(int boardId, int busNo, int module, int channel, int start, int count, int interval)
        {
            return 0;
        }
    }
}

namespace APS168_W32
{
    /// <summary>
    /// The 32-bit entry points reach the same simulated card.
    /// </summary>
    public class APS168 : APS168_W64.APS168
    {
    }
}
