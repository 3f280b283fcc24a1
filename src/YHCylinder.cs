using System;
using System.Windows.Forms;
using JabilSDK;
using System.ComponentModel;

namespace YHData
{
    /// <summary>
    /// Two-button control for a cylinder. Up to two outputs drive each direction, and up to four
    /// sensors confirm each end position. Unassigned slots are ignored.
    /// </summary>
    public class YHCylinder : UserControl
    {
        #region 변수선언
        /// <summary>
        /// Variable to assign Cylinder Up Sensor
        /// </summary>
        private YHInput[] CyOn_IB = null;

        /// <summary>
        /// Variable to assign Cylinder Up Output
        /// </summary>
        private YHOutput[] CyOn_OB = null;

        /// <summary>
        /// Variable to designate Cylinder down sensor
        /// </summary>
        private YHInput[] CyOff_IB = null;

        /// <summary>
        /// Variable to assign Cylinder Output 하강
        /// </summary>
        private YHOutput[] CyOff_OB = null;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnOn;
        private System.Windows.Forms.Button btnOff;
        private System.ComponentModel.IContainer components = null;
        #endregion

        

        #region [Designer] 속성선언
        /// <summary>
        /// For Control of One Direction Cylinder Timeout Time
        /// </summary>
        private int _CyTimeoutTime = 30000;
        /// <summary>
        /// Default 30000, passed unchanged to AlarmTimer.On. No range check, so zero or negative
        /// values are accepted.
        /// </summary>
        [Browsable(true)]
        [Category("#JabilSDK")]
        [Description("")]
        public int CyTimeoutTime { get { return _CyTimeoutTime; } set { _CyTimeoutTime = value; } }

        /// <summary>
        /// For Button Text on Cylinder Up 
        /// </summary>
        private string _CyOn_BtnText = "ON";
        /// <summary>
        /// btnOn is created in the constructor, so the designer can assign this afterwards without
        /// a null reference.
        /// </summary>
        [Browsable(true)]
        [Category("#JabilSDK-IB_On")]
        [Description("")]
        public string CyOn_BtnText { get { return _CyOn_BtnText; } set { _CyOn_BtnText = value; btnOn.Text = _CyOn_BtnText; } }

        /// <summary>
        /// For Button Text of Cylinder down
        /// </summary>
        private string _CyOff_BtnText = "OFF";
        [Browsable(true)]
        [Category("#JabilSDK-IB_Off")]
        [Description("")]
        public string CyOff_BtnText { get { return _CyOff_BtnText; } set { _CyOff_BtnText = value; btnOff.Text = _CyOff_BtnText; } }

        /// <summary>
        /// 실린더 상승 Sensor 지정 (총 4개)
        /// </summary>
        [Browsable(true)]
        [Category("#JabilSDK-IB_On")]
        [Description("")]
        public YHInput CyOn_IB1 { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK-IB_On")]
        [Description("")]
        public YHInput CyOn_IB2 { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK-IB_On")]
        [Description("")]
        public YHInput CyOn_IB3 { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK-IB_On")]
        [Description("")]
        public YHInput CyOn_IB4 { get; set; }

        /// <summary>
        /// 실린더 상승을 위한 OB 지정 (총 2개)
        /// </summary>
        [Browsable(true)]
        [Category("#JabilSDK-OB_On")]
        [Description("")]
        public YHOutput CyOn_OB1 { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK-OB_On")]
        [Description("")]
        public YHOutput CyOn_OB2 { get; set; }

        /// <summary>
        /// 실린더 하강 Sensor 지정 (총 4개)
        /// </summary>
        [Browsable(true)]
        [Category("#JabilSDK-IB_Off")]
        [Description("")]
        public YHInput CyOff_IB1 { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK-IB_Off")]
        [Description("")]
        public YHInput CyOff_IB2 { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK-IB_Off")]
        [Description("")]
        public YHInput CyOff_IB3 { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK-IB_Off")]
        [Description("")]
        public YHInput CyOff_IB4 { get; set; }

        /// <summary>
        /// 실린더 하강을 위한 OB 지정 (총 2개)
        /// </summary>
        [Browsable(true)]
        [Category("#JabilSDK-OB_Off")]
        [Description("")]
        public YHOutput CyOff_OB1 { get; set; }

        [Browsable(true)]
        [Category("#JabilSDK-OB_Off")]
        [Description("")]
        public YHOutput CyOff_OB2 { get; set; }


        /// <summary>
        /// Designation of Alarm Code for Cylinder Raising Error
        /// </summary>
        [Browsable(true)]
        [Category("#JabilSDK-IB_On")]
        [Description("")]
        public string CyOn_TimeoutAlarmCode { get; set; }

        /// <summary>
        /// Designation of Alarm Code for Cylinder Lowering Errors
        /// </summary>
        [Browsable(true)]
        [Category("#JabilSDK-IB_Off")]
        [Description("")]
        public string CyOff_TimeoutAlarmCode { get; set; }
        #endregion


        public YHCylinder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No timer is passed, so a button press never raises the alarm, and the result is
        /// discarded.
        /// </summary>
        private void btnOff_Click(object sender, EventArgs e)
        {
            Off();
        }

        private void btnOn_Click(object sender, EventArgs e)
        {
            On();
        }

        /// <summary>
        /// 실린더 상승, 하강 제어
        /// <para>True : 상승 제어</para>
        /// <para>False : 하강 제어</para>
        /// </summary>
        /// <param name="bOn"></param>
        /// <returns></returns>
        private bool ControlCylinder(bool bOn, string AlarmCode, JTimer AlarmTimer = null)
        {
            // 모든 sensor와 OB List 작성
            CyOn_OB = new YHOutput[] { CyOn_OB1, CyOn_OB2 };
            // The arrays are rebuilt on every call, so properties assigned or changed after
            // construction take effect.
            CyOff_OB = new YHOutput[] { CyOff_OB1, CyOff_OB2 };
            CyOn_IB = new YHInput[] { CyOn_IB1, CyOn_IB2, CyOn_IB3, CyOn_IB4 };
            CyOff_IB = new YHInput[] { CyOff_IB1, CyOff_IB2, CyOff_IB3, CyOff_IB4 };

            bool res;

            //ON 제어할 경우
            //- CyUp_MC는 ON (IB가 2개일 경우 둘 다 부여)
            //- CyDown_MC는 OFF (IB가 2개일 경우 둘 다 부여)
            for (int i = 0; i < CyOn_OB.Length; i++)
            {
                // An unassigned output slot is skipped. If all four outputs are null, nothing is
                // switched.
                if (CyOn_OB[i] == null) continue;

                // On-direction outputs are always switched before off-direction outputs. For bOn
                // true, both on-direction outputs energise before the off side drops.
                if (bOn == false) CyOn_OB[i].Off();
                else CyOn_OB[i].On();
            }

            for (int i = 0; i < CyOff_OB.Length; i++)
            { 
                if (CyOff_OB[i] == null) continue;

                if (bOn == false) CyOff_OB[i].On();
                else CyOff_OB[i].Off();
            }

            //IB결과값 판독


            res = true;
            // res starts true, so with no sensors assigned the move reports success without
            // reading anything.
            for (int i = 0; i < CyOn_IB.Length; i++)
            {
                if (CyOn_IB[i] == null) continue;

                // A single & is used, not &&, so every assigned sensor is still called after one
                // has already failed.
                res = (bOn == false) ? res & CyOn_IB[i].Off() : res & CyOn_IB[i].On();
            }

            for(int i = 0; i < CyOff_IB.Length; i++)
            {
                if (CyOff_IB[i] == null) continue;

                // For bOn true, each off-position sensor must report Off. A stuck off sensor fails
                // the move even when the on sensors confirm.
                res = (bOn == false) ? res & CyOff_IB[i].On() : res & CyOff_IB[i].Off();
            }

            // && short-circuits, so AlarmTimer.On is only called while some sensor disagrees and a
            // timer was supplied. The alarm fires only when that call returns true.
            if (res == false && AlarmTimer != null && AlarmTimer.On(CyTimeoutTime)) JabilSDK.SDKKernal.ShowAlarm(AlarmCode);

            // This is one check with no waiting. False means "not yet in position", so callers
            // repeat the call until it returns true.
            return res;
        }

        /// <summary>
        /// 실린더 상승, 하강 제어
        /// <para>True : 상승 제어</para>
        /// <para>False : 하강 제어</para>
        /// </summary>
        /// <param name="bOn"></param>
        /// <returns></returns>
        private bool ControlCylinder(bool bOn, long millisecond, string AlarmCode, JTimer AlarmTimer = null)
        {
            // 모든 sensor와 OB List 작성
            CyOn_OB = new YHOutput[] { CyOn_OB1, CyOn_OB2 };
            // Same output order, sensor rules and alarm condition as the overload above, but each
            // sensor must have held its state for millisecond.
            CyOff_OB = new YHOutput[] { CyOff_OB1, CyOff_OB2 };
            CyOn_IB = new YHInput[] { CyOn_IB1, CyOn_IB2, CyOn_IB3, CyOn_IB4 };
            CyOff_IB = new YHInput[] { CyOff_IB1, CyOff_IB2, CyOff_IB3, CyOff_IB4 };

            bool res;

            //ON 제어할 경우
            //- CyUp_MC는 ON (IB가 2개일 경우 둘 다 부여)
            //- CyDown_MC는 OFF (IB가 2개일 경우 둘 다 부여)
            for (int i = 0; i < CyOn_OB.Length; i++)
            {
                if (CyOn_OB[i] == null) continue;

                if (bOn == false) CyOn_OB[i].Off();
                else CyOn_OB[i].On();
            }

            for (int i = 0; i < CyOff_OB.Length; i++)
            {
                if (CyOff_OB[i] == null) continue;

                if (bOn == false) CyOff_OB[i].On();
                else CyOff_OB[i].Off();
            }

            //IB결과값 판독
            res = true;
            for (int i = 0; i < CyOn_IB.Length; i++)
            {
                if (CyOn_IB[i] == null) continue;

                res = (bOn == false) ? res & CyOn_IB[i].Off(millisecond) : res & CyOn_IB[i].On(millisecond);
            }

            for (int i = 0; i < CyOff_IB.Length; i++)
            {
                if (CyOff_IB[i] == null) continue;

                res = (bOn == false) ? res & CyOff_IB[i].On(millisecond) : res & CyOff_IB[i].Off(millisecond);
            }

            if (res == false && AlarmTimer != null && AlarmTimer.On(CyTimeoutTime)) JabilSDK.SDKKernal.ShowAlarm(AlarmCode);

            return res;
        }

        /// <summary>
        /// 실린더 하강
        /// </summary>
        /// <returns>TRUE : 정상 동작, FALSE :TIMEOUT</returns>
        public bool Off(JTimer AlarmTimer = null)
        {
            // If CyOff_TimeoutAlarmCode was never set, a null code is passed to ShowAlarm as it
            // is.
            return ControlCylinder(false, CyOff_TimeoutAlarmCode, AlarmTimer);
        }

        /// <summary>
        /// 실린더 하강
        /// </summary>
        /// <returns>TRUE : 정상 동작, FALSE :TIMEOUT</returns>
        public bool Off(long millisecond, JTimer AlarmTimer = null)
        {
            return ControlCylinder(false, millisecond, CyOff_TimeoutAlarmCode, AlarmTimer);
        }

        /// <summary>
        /// 실린더 상승
        /// </summary>
        /// <returns>TRUE : 정상 동작, FALSE :TIMEOUT</returns>
        public bool On(JTimer AlarmTimer = null)
        {
            return ControlCylinder(true, CyOn_TimeoutAlarmCode, AlarmTimer);
        }

        /// <summary>
        /// 실린더 상승
        /// </summary>
        /// <returns>TRUE : 정상 동작, FALSE :TIMEOUT</returns>
        public bool On(long millisecond, JTimer AlarmTimer = null)
        {
            return ControlCylinder(true, millisecond, CyOn_TimeoutAlarmCode, AlarmTimer);
        }

        /// <summary>
        /// 인위적인 중지 기능 실시
        /// </summary>
        public void Stop()
        {
            // Stop drops the outputs of both directions, so the valve is left undriven. Sensors
            // are not read and no alarm can be raised.
            CyOn_OB = new YHOutput[] { CyOn_OB1, CyOn_OB2 };
            CyOff_OB = new YHOutput[] { CyOff_OB1, CyOff_OB2 };

            for (int i = 0; i < CyOn_OB.Length; i++) if (CyOn_OB[i] != null) CyOn_OB[i].Off();
            for (int i = 0; i < CyOff_OB.Length; i++) if (CyOff_OB[i] != null) CyOff_OB[i].Off();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnOn = new System.Windows.Forms.Button();
            this.btnOff = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.btnOn, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnOff, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(280, 35);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnOn
            // 
            this.btnOn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOn.Location = new System.Drawing.Point(1, 1);
            this.btnOn.Margin = new System.Windows.Forms.Padding(0);
            this.btnOn.Name = "btnOn";
            this.btnOn.Size = new System.Drawing.Size(138, 33);
            this.btnOn.TabIndex = 0;
            this.btnOn.Text = "ON";
            this.btnOn.UseVisualStyleBackColor = true;
            this.btnOn.Click += new System.EventHandler(this.btnOn_Click);
            // 
            // btnOff
            // 
            this.btnOff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOff.Location = new System.Drawing.Point(140, 1);
            this.btnOff.Margin = new System.Windows.Forms.Padding(0);
            this.btnOff.Name = "btnOff";
            this.btnOff.Size = new System.Drawing.Size(139, 33);
            this.btnOff.TabIndex = 0;
            this.btnOff.Text = "OFF";
            this.btnOff.UseVisualStyleBackColor = true;
            this.btnOff.Click += new System.EventHandler(this.btnOff_Click);
            // 
            // YHCylinder
            // 
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.tableLayoutPanel1);
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "Cylinder";
            this.Size = new System.Drawing.Size(280, 35);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
