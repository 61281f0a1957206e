namespace LunchBox {
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class form_Chart : global::System.Windows.Forms.Form
    {

        // Form overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private global::System.ComponentModel.IContainer components;

        private global::System.Windows.Forms.Button _Button_Close;
        private global::System.Windows.Forms.Button _Button_SaveChart;
        internal global::System.Windows.Forms.PictureBox Picture_Logo;
        internal global::System.Windows.Forms.GroupBox GroupBox_Chart;
        private global::System.Windows.Forms.ComboBox _ComboBox_Type;
        internal global::System.Windows.Forms.Label Label1;
        internal global::System.Windows.Forms.Label Label2;
        private global::System.Windows.Forms.ComboBox _ComboBox_Theme;
        internal global::System.Windows.Forms.DataVisualization.Charting.Chart Chart_Grasshopper;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var ChartArea1 = new global::System.Windows.Forms.DataVisualization.Charting.ChartArea();
            var Legend1 = new global::System.Windows.Forms.DataVisualization.Charting.Legend();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(form_Chart));
            _Button_Close = new global::System.Windows.Forms.Button();
            _Button_Close.Click += new global::System.EventHandler(Button_Close_Click);
            _Button_SaveChart = new global::System.Windows.Forms.Button();
            _Button_SaveChart.Click += new global::System.EventHandler(Button_SaveChart_Click);
            GroupBox_Chart = new global::System.Windows.Forms.GroupBox();
            Chart_Grasshopper = new global::System.Windows.Forms.DataVisualization.Charting.Chart();
            _ComboBox_Type = new global::System.Windows.Forms.ComboBox();
            _ComboBox_Type.SelectedIndexChanged += new global::System.EventHandler(ComboBox_Type_SelectedIndexChanged);
            Label1 = new global::System.Windows.Forms.Label();
            Label2 = new global::System.Windows.Forms.Label();
            _ComboBox_Theme = new global::System.Windows.Forms.ComboBox();
            _ComboBox_Theme.SelectedIndexChanged += new global::System.EventHandler(ComboBox_Theme_Changed);
            Picture_Logo = new global::System.Windows.Forms.PictureBox();
            GroupBox_Chart.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)Chart_Grasshopper).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)Picture_Logo).BeginInit();
            SuspendLayout();
            // 
            // Button_Close
            // 
            _Button_Close.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right);
            _Button_Close.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            _Button_Close.Location = new global::System.Drawing.Point(872, 500);
            _Button_Close.Name = "_Button_Close";
            _Button_Close.Size = new global::System.Drawing.Size(100, 50);
            _Button_Close.TabIndex = 0;
            _Button_Close.Text = "Close";
            _Button_Close.UseVisualStyleBackColor = true;
            // 
            // Button_SaveChart
            // 
            _Button_SaveChart.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right);
            _Button_SaveChart.FlatAppearance.BorderSize = 2;
            _Button_SaveChart.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            _Button_SaveChart.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, (byte)0);
            _Button_SaveChart.Location = new global::System.Drawing.Point(766, 500);
            _Button_SaveChart.Name = "_Button_SaveChart";
            _Button_SaveChart.Size = new global::System.Drawing.Size(100, 50);
            _Button_SaveChart.TabIndex = 1;
            _Button_SaveChart.Text = "Save Chart";
            _Button_SaveChart.UseVisualStyleBackColor = true;
            // 
            // GroupBox_Chart
            // 
            GroupBox_Chart.Anchor = (global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right);
            GroupBox_Chart.Controls.Add(Chart_Grasshopper);
            GroupBox_Chart.Location = new global::System.Drawing.Point(12, 12);
            GroupBox_Chart.Name = "GroupBox_Chart";
            GroupBox_Chart.Size = new global::System.Drawing.Size(960, 482);
            GroupBox_Chart.TabIndex = 3;
            GroupBox_Chart.TabStop = false;
            // 
            // Chart_Grasshopper
            // 
            Chart_Grasshopper.Anchor = (global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right);
            ChartArea1.Name = "ChartArea1";
            Chart_Grasshopper.ChartAreas.Add(ChartArea1);
            Legend1.Name = "Legend1";
            Chart_Grasshopper.Legends.Add(Legend1);
            Chart_Grasshopper.Location = new global::System.Drawing.Point(6, 12);
            Chart_Grasshopper.Name = "Chart_Grasshopper";
            Chart_Grasshopper.Size = new global::System.Drawing.Size(948, 464);
            Chart_Grasshopper.TabIndex = 0;
            Chart_Grasshopper.Text = "Chart_Grasshopper";
            // 
            // ComboBox_Type
            // 
            _ComboBox_Type.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left);
            _ComboBox_Type.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            _ComboBox_Type.FormattingEnabled = true;
            _ComboBox_Type.Location = new global::System.Drawing.Point(369, 516);
            _ComboBox_Type.Name = "_ComboBox_Type";
            _ComboBox_Type.Size = new global::System.Drawing.Size(120, 21);
            _ComboBox_Type.TabIndex = 4;
            // 
            // Label1
            // 
            Label1.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left);
            Label1.AutoSize = true;
            Label1.Location = new global::System.Drawing.Point(304, 519);
            Label1.Name = "Label1";
            Label1.Size = new global::System.Drawing.Size(62, 13);
            Label1.TabIndex = 5;
            Label1.Text = "Chart Type:";
            // 
            // Label2
            // 
            Label2.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left);
            Label2.AutoSize = true;
            Label2.Location = new global::System.Drawing.Point(510, 519);
            Label2.Name = "Label2";
            Label2.Size = new global::System.Drawing.Size(70, 13);
            Label2.TabIndex = 7;
            Label2.Text = "Color Theme:";
            // 
            // ComboBox_Theme
            // 
            _ComboBox_Theme.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left);
            _ComboBox_Theme.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            _ComboBox_Theme.FormattingEnabled = true;
            _ComboBox_Theme.Location = new global::System.Drawing.Point(583, 516);
            _ComboBox_Theme.Name = "_ComboBox_Theme";
            _ComboBox_Theme.Size = new global::System.Drawing.Size(120, 21);
            _ComboBox_Theme.TabIndex = 6;
            // 
            // Picture_Logo
            // 
            Picture_Logo.Image = global::LunchBox.Properties.Resources.LogoSMALL;
            Picture_Logo.Location = new global::System.Drawing.Point(12, 500);
            Picture_Logo.Name = "Picture_Logo";
            Picture_Logo.Size = new global::System.Drawing.Size(266, 50);
            Picture_Logo.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.Zoom;
            Picture_Logo.TabIndex = 8;
            Picture_Logo.TabStop = false;
            // 
            // form_Chart
            //             
            AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            BackColor = global::System.Drawing.SystemColors.Window;
            ClientSize = new global::System.Drawing.Size(984, 562);
            Controls.Add(Label2);
            Controls.Add(_ComboBox_Theme);
            Controls.Add(Label1);
            Controls.Add(_ComboBox_Type);
            Controls.Add(GroupBox_Chart);
            Controls.Add(Picture_Logo);
            Controls.Add(_Button_SaveChart);
            Controls.Add(_Button_Close);
            Icon = (global::System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "form_Chart";
            StartPosition = global::System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "LunchBox Grasshopper Chart Form";
            GroupBox_Chart.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)Chart_Grasshopper).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)Picture_Logo).EndInit();
            Load += new global::System.EventHandler(form_Chart_Load);
            ResumeLayout(false);
            PerformLayout();
        }

        internal global::System.Windows.Forms.Button Button_Close {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get {
                return _Button_Close;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_Button_Close != null)
                    _Button_Close.Click -= new global::System.EventHandler(Button_Close_Click);
                _Button_Close = value;
                if (_Button_Close != null)
                    _Button_Close.Click += new global::System.EventHandler(Button_Close_Click);
            }
        }

        internal global::System.Windows.Forms.Button Button_SaveChart {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get {
                return _Button_SaveChart;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_Button_SaveChart != null)
                    _Button_SaveChart.Click -= new global::System.EventHandler(Button_SaveChart_Click);
                _Button_SaveChart = value;
                if (_Button_SaveChart != null)
                    _Button_SaveChart.Click += new global::System.EventHandler(Button_SaveChart_Click);
            }
        }

        internal global::System.Windows.Forms.ComboBox ComboBox_Type {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get {
                return _ComboBox_Type;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_ComboBox_Type != null)
                    _ComboBox_Type.SelectedIndexChanged -= new global::System.EventHandler(ComboBox_Type_SelectedIndexChanged);
                _ComboBox_Type = value;
                if (_ComboBox_Type != null)
                    _ComboBox_Type.SelectedIndexChanged += new global::System.EventHandler(ComboBox_Type_SelectedIndexChanged);
            }
        }

        internal global::System.Windows.Forms.ComboBox ComboBox_Theme {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get {
                return _ComboBox_Theme;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_ComboBox_Theme != null)
                    _ComboBox_Theme.SelectedIndexChanged -= new global::System.EventHandler(ComboBox_Theme_Changed);
                _ComboBox_Theme = value;
                if (_ComboBox_Theme != null)
                    _ComboBox_Theme.SelectedIndexChanged += new global::System.EventHandler(ComboBox_Theme_Changed);
            }
        }
    }
}
