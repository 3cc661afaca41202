namespace CTPUI
{
    partial class FormEditInd
    {
        private System.ComponentModel.IContainer components = null;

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
            this.pickColor = new System.Windows.Forms.PictureBox();
            this.showColor = new System.Windows.Forms.PictureBox();
            this.defaultBtn = new System.Windows.Forms.Button();
            this.saveBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.showTip = new System.Windows.Forms.Label();
            this.showColorName = new System.Windows.Forms.Label();
            this.showParamName = new System.Windows.Forms.Label();
            this.showParamValue = new System.Windows.Forms.TextBox();
            this.showTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pickColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.showColor)).BeginInit();
            this.SuspendLayout();
            // 
            // pickColor
            // 
            this.pickColor.Location = new System.Drawing.Point(24, 148);
            this.pickColor.Name = "pickColor";
            this.pickColor.Size = new System.Drawing.Size(25, 25);
            this.pickColor.TabIndex = 829;
            this.pickColor.TabStop = false;
            this.pickColor.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pickColor_MouseClick);
            // 
            // showColor
            // 
            this.showColor.BackColor = System.Drawing.Color.Red;
            this.showColor.Location = new System.Drawing.Point(198, 95);
            this.showColor.Name = "showColor";
            this.showColor.Size = new System.Drawing.Size(25, 25);
            this.showColor.TabIndex = 828;
            this.showColor.TabStop = false;
            this.showColor.MouseClick += new System.Windows.Forms.MouseEventHandler(this.showColor_MouseClick);
            // 
            // defaultBtn
            // 
            this.defaultBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.defaultBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.defaultBtn.Font = new System.Drawing.Font("宋体", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.defaultBtn.ForeColor = System.Drawing.Color.White;
            this.defaultBtn.Location = new System.Drawing.Point(197, 222);
            this.defaultBtn.Name = "defaultBtn";
            this.defaultBtn.Size = new System.Drawing.Size(74, 27);
            this.defaultBtn.TabIndex = 827;
            this.defaultBtn.Text = "默认值";
            this.defaultBtn.UseVisualStyleBackColor = false;
            this.defaultBtn.Click += new System.EventHandler(this.defaultBtn_Click);
            // 
            // saveBtn
            // 
            this.saveBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.saveBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.saveBtn.Font = new System.Drawing.Font("宋体", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.saveBtn.ForeColor = System.Drawing.Color.White;
            this.saveBtn.Location = new System.Drawing.Point(110, 222);
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Size = new System.Drawing.Size(74, 27);
            this.saveBtn.TabIndex = 826;
            this.saveBtn.Text = "保 存";
            this.saveBtn.UseVisualStyleBackColor = false;
            this.saveBtn.Click += new System.EventHandler(this.saveBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.cancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cancelBtn.Font = new System.Drawing.Font("宋体", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cancelBtn.ForeColor = System.Drawing.Color.White;
            this.cancelBtn.Location = new System.Drawing.Point(23, 222);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(74, 27);
            this.cancelBtn.TabIndex = 825;
            this.cancelBtn.Text = "取 消";
            this.cancelBtn.UseVisualStyleBackColor = false;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // showTip
            // 
            this.showTip.AutoSize = true;
            this.showTip.Font = new System.Drawing.Font("宋体", 9F);
            this.showTip.Location = new System.Drawing.Point(252, 97);
            this.showTip.Name = "showTip";
            this.showTip.Size = new System.Drawing.Size(29, 12);
            this.showTip.TabIndex = 824;
            this.showTip.Text = "说明";
            // 
            // showColorName
            // 
            this.showColorName.AutoSize = true;
            this.showColorName.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showColorName.Location = new System.Drawing.Point(115, 101);
            this.showColorName.Name = "showColorName";
            this.showColorName.Size = new System.Drawing.Size(63, 14);
            this.showColorName.TabIndex = 823;
            this.showColorName.Text = "指标颜色";
            // 
            // showParamName
            // 
            this.showParamName.AutoSize = true;
            this.showParamName.Font = new System.Drawing.Font("Verdana", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showParamName.Location = new System.Drawing.Point(21, 98);
            this.showParamName.Name = "showParamName";
            this.showParamName.Size = new System.Drawing.Size(27, 17);
            this.showParamName.TabIndex = 822;
            this.showParamName.Text = "N1";
            // 
            // showParamValue
            // 
            this.showParamValue.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showParamValue.Location = new System.Drawing.Point(55, 95);
            this.showParamValue.Name = "showParamValue";
            this.showParamValue.Size = new System.Drawing.Size(42, 24);
            this.showParamValue.TabIndex = 821;
            this.showParamValue.Text = "26";
            // 
            // showTitle
            // 
            this.showTitle.AutoSize = true;
            this.showTitle.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.showTitle.ForeColor = System.Drawing.Color.Black;
            this.showTitle.Location = new System.Drawing.Point(20, 31);
            this.showTitle.Name = "showTitle";
            this.showTitle.Size = new System.Drawing.Size(241, 19);
            this.showTitle.TabIndex = 820;
            this.showTitle.Text = "编辑[INSID]的[IND]指标";
            // 
            // FormEditInd
            // 
            this.AcceptButton = this.saveBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.ClientSize = new System.Drawing.Size(470, 281);
            this.Controls.Add(this.pickColor);
            this.Controls.Add(this.showColor);
            this.Controls.Add(this.defaultBtn);
            this.Controls.Add(this.saveBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.showTip);
            this.Controls.Add(this.showColorName);
            this.Controls.Add(this.showParamName);
            this.Controls.Add(this.showParamValue);
            this.Controls.Add(this.showTitle);
            this.Name = "FormEditInd";
            this.Text = "编辑指标";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormEditInd_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pickColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.showColor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pickColor;
        private System.Windows.Forms.PictureBox showColor;
        private System.Windows.Forms.Button defaultBtn;
        private System.Windows.Forms.Button saveBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Label showTip;
        private System.Windows.Forms.Label showColorName;
        private System.Windows.Forms.Label showParamName;
        private System.Windows.Forms.TextBox showParamValue;
        private System.Windows.Forms.Label showTitle;
    }
}
