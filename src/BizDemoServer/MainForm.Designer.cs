namespace BizDemoServer
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        private Util.UDPserver udpServer;
        private System.Windows.Forms.RichTextBox msgBox;
        private System.Windows.Forms.Timer tmrMain;
        private System.Windows.Forms.ComboBox cbUDP;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ComboBox cbTCP;
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                 components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.msgBox = new System.Windows.Forms.RichTextBox();
            this.tmrMain = new System.Windows.Forms.Timer(this.components);
            this.cbUDP = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.cbTCP = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // msgBox
            // 
            this.msgBox.Location = new System.Drawing.Point(548, 13);
            this.msgBox.Name = "msgBox";
            this.msgBox.Size = new System.Drawing.Size(481, 621);
            this.msgBox.TabIndex = 0;
            this.msgBox.Text = "";
            // 
            // tmrMain
            // 
            this.tmrMain.Enabled = true;
            this.tmrMain.Tick += new System.EventHandler(this.tmrMain_Tick);
            // 
            // cbUDP
            // 
            this.cbUDP.FormattingEnabled = true;
            this.cbUDP.Location = new System.Drawing.Point(42, 65);
            this.cbUDP.Name = "cbUDP";
            this.cbUDP.Size = new System.Drawing.Size(372, 20);
            this.cbUDP.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(421, 61);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(105, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Send UDP";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(421, 280);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(105, 23);
            this.button2.TabIndex = 4;
            this.button2.Text = "send TCP";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // cbTCP
            // 
            this.cbTCP.FormattingEnabled = true;
            this.cbTCP.Location = new System.Drawing.Point(42, 284);
            this.cbTCP.Name = "cbTCP";
            this.cbTCP.Size = new System.Drawing.Size(372, 20);
            this.cbTCP.TabIndex = 3;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1041, 646);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.cbTCP);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.cbUDP);
            this.Controls.Add(this.msgBox);
            this.Name = "MainForm";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
