/*
 * A blank Windows Forms window: the constructor runs InitializeComponent, which creates the
 * components container and sets font scaling, an 800 by 450 client area and the caption, and
 * Dispose releases that container before the base form.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace YHData
{
    public class TestForm : Form
    {        
        private System.ComponentModel.IContainer components = null;

        public TestForm()
        {
            InitializeComponent();          
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed disposal frees components, and the null check covers a form whose
            // InitializeComponent never ran.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "TestForm";
        }

        #endregion
    }
}
