/*
 * A Windows Forms editor for a NumberFormatter: two up-down boxes set the digit counts and a
 * drop-down picks the positive prefix. Each change is written straight into the assigned formatter
 * object, which callers therefore see updated. The control stays disabled until Formatter is set,
 * and setting it copies the settings into the inputs. The change handlers then refresh two sample
 * labels, one positive and one negative. Changes to the digit counts are also reported through the
 * two events.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
	/// <summary>
	/// Summary description for NumberFormatterControl.
	/// </summary>
	public class NumberFormatterControl : UserControl
	{
		private NumberFormatter formatter;
		private Label lbDigitsBeforePoint;
		private Label lbDigitsAfterPoint;
		private Label label3;
		private Label label4;
		private NumericUpDown udBefore;
		private NumericUpDown udAfter;
		private ComboBox comboPos;
		private Label lblExamplePos;
		private Label lblExampleNeg;

		public NumberFormatterControl()
			: base()
		{
			this.InitializeComponent();
			comboPos.DropDownStyle = ComboBoxStyle.DropDownList;
			// Handlers are attached only after InitializeComponent, so the designer's initial
			// values do not reach them while formatter is still null.
			udBefore.ValueChanged += udBefore_ValueChanged;
			udAfter.ValueChanged += udAfter_ValueChanged;
			comboPos.SelectedIndexChanged += comboPos_SelectedIndexChanged;
			this.Enabled = false;
            AutoSelectionHelper.Register(Controls);
		}

		public NumberFormatterControl(NumberFormatter formatter)
			: this()
		{
			this.Formatter = formatter;
		}

		public NumberFormatter Formatter
		{
			get
			{
				return formatter;
			}
			set
			{
				// Null is ignored, and the previous formatter stays in place.
				if (value == null)
				{
					return;
				}

				// Stored before the inputs are updated, because their change handlers write back
				// into formatter.
				formatter = value;

				this.Enabled = true;
				udBefore.Value = formatter.NrBeforePoint;
				udAfter.Value = formatter.NrAfterPoint;
				// Index 0 is a space, 1 a plus and 2 no prefix, matching
				// comboPos_SelectedIndexChanged; any other prefix is shown as index 0.
				if (formatter.PositiveSign == " ")
				{
					comboPos.SelectedIndex = 0;
				}
				else if (formatter.PositiveSign == "+")
				{
					comboPos.SelectedIndex = 1;
				}
				else if (string.IsNullOrEmpty(formatter.PositiveSign))
				{
					comboPos.SelectedIndex = 2;
				}
				else
				{
					comboPos.SelectedIndex = 0;
				}
				RefreshExample();
			}
		}
		public event EventHandler<NumberFormatterNumberChangedEventArgs> NumbersBeforePointValueChanged;
		public event EventHandler<NumberFormatterNumberChangedEventArgs> NumbersAfterPointValueChanged;


		private void RefreshExample()
		{
			// The sample is 10 to the power of the integer digits minus one, the smallest number
			// that fills every integer digit; 3 and 2 digits with a "+" prefix show "+100.00" and
			// "-100.00".
			double dblExample = Math.Pow(10.0, decimal.ToDouble(udBefore.Value - 1));
			lblExampleNeg.Text = formatter.Format(-dblExample);
			lblExamplePos.Text = formatter.Format(dblExample);
		}


		public void SetExampleFont(Font f)
		{
			// Only the font family is taken from f; the size is kept and the style becomes bold.
			// Any failure is swallowed, leaving the old fonts.
			try
			{
				lblExampleNeg.Font = new Font(f.FontFamily, lblExampleNeg.Font.Size, FontStyle.Bold);
				lblExamplePos.Font = new Font(f.FontFamily, lblExamplePos.Font.Size, FontStyle.Bold);
			}
			catch (Exception) { }
		}

		private void comboPos_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboPos.SelectedIndex == 0)
			{
				formatter.PositiveSign = " ";
			}
			else if (comboPos.SelectedIndex == 1)
			{
				formatter.PositiveSign = "+";
			}
			else if (comboPos.SelectedIndex == 2)
			{
				formatter.PositiveSign = "";
			}

			RefreshExample();

		}

		private void udAfter_ValueChanged(object sender, EventArgs e)
		{
			formatter.NrAfterPoint = decimal.ToInt32(udAfter.Value);
			RefreshExample();
			// Reports the count after the formatter has clamped it.
			NumbersAfterPointValueChanged?.Invoke(this, new NumberFormatterNumberChangedEventArgs(formatter.NrAfterPoint));
		}

		private void udBefore_ValueChanged(object sender, EventArgs e)
		{
			formatter.NrBeforePoint = decimal.ToInt32(udBefore.Value);
			RefreshExample();
			NumbersBeforePointValueChanged?.Invoke(this, new NumberFormatterNumberChangedEventArgs(formatter.NrBeforePoint));
		}

		public void HideDigitsAfterPoint()
		{
			lbDigitsAfterPoint.Visible = false;
			udAfter.Visible = false;

			// Moves every control below udAfter up by the gap between the two up-down rows and
			// shrinks the control by the same amount; rows at 10 and 40 move later controls up by
			// 30.
			var diff = Math.Max(0, udAfter.Top - udBefore.Top);
			foreach (Control c in Controls)
			{
				if (c.Top > udAfter.Top)
					c.Top -= diff;
			}
			Height -= diff;
		}

		public void SetDigitsAfterPoint(int precision)
		{
			Formatter.NrAfterPoint = precision;
			// When the value changes, this raises udAfter_ValueChanged, which refreshes the
			// samples and raises NumbersAfterPointValueChanged.
			udAfter.Value = precision;
		}

		#region Component Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumberFormatterControl));
			this.lbDigitsBeforePoint = new System.Windows.Forms.Label();
			this.lbDigitsAfterPoint = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.udBefore = new System.Windows.Forms.NumericUpDown();
			this.udAfter = new System.Windows.Forms.NumericUpDown();
			this.comboPos = new System.Windows.Forms.ComboBox();
			this.lblExamplePos = new System.Windows.Forms.Label();
			this.lblExampleNeg = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.udBefore)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udAfter)).BeginInit();
			this.SuspendLayout();
			//
			// lbDigitsBeforePoint
			//
			resources.ApplyResources(this.lbDigitsBeforePoint, "lbDigitsBeforePoint");
			this.lbDigitsBeforePoint.Name = "lbDigitsBeforePoint";
			//
			// lbDigitsAfterPoint
			//
			resources.ApplyResources(this.lbDigitsAfterPoint, "lbDigitsAfterPoint");
			this.lbDigitsAfterPoint.Name = "lbDigitsAfterPoint";
			//
			// label3
			//
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			//
			// label4
			//
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			//
			// udBefore
			//
			resources.ApplyResources(this.udBefore, "udBefore");
			this.udBefore.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.udBefore.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.udBefore.Name = "udBefore";
			this.udBefore.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			//
			// udAfter
			//
			resources.ApplyResources(this.udAfter, "udAfter");
			this.udAfter.Name = "udAfter";
			//
			// comboPos
			//
			this.comboPos.FormattingEnabled = true;
			this.comboPos.Items.AddRange(new object[] {
            resources.GetString("comboPos.Items"),
            resources.GetString("comboPos.Items1"),
            resources.GetString("comboPos.Items2")});
			resources.ApplyResources(this.comboPos, "comboPos");
			this.comboPos.Name = "comboPos";
			//
			// lblExamplePos
			//
			resources.ApplyResources(this.lblExamplePos, "lblExamplePos");
			this.lblExamplePos.Name = "lblExamplePos";
			//
			// lblExampleNeg
			//
			resources.ApplyResources(this.lblExampleNeg, "lblExampleNeg");
			this.lblExampleNeg.Name = "lblExampleNeg";
			//
			// NumberFormatterControl
			//
			this.Controls.Add(this.lblExampleNeg);
			this.Controls.Add(this.lblExamplePos);
			this.Controls.Add(this.comboPos);
			this.Controls.Add(this.udAfter);
			this.Controls.Add(this.udBefore);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lbDigitsAfterPoint);
			this.Controls.Add(this.lbDigitsBeforePoint);
			this.Name = "NumberFormatterControl";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.udBefore)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udAfter)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
