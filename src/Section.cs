/*
 * A bordered panel whose header strip runs across the top. Its Title is passed straight through to
 * that header. On resize, the header is kept 1 pixel inside the outline and 2 pixels narrower than
 * the panel. On paint, the panel can fill a gradient, then draws a silver outline and a silver
 * rule under the header.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Troubleshooter
{
	public class Section : System.Windows.Forms.UserControl
	{
		private L2.CommonControls.SectionControl sectionControl1;
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		string m_caption = "";
		bool m_gradBackground = true;


		#region Constructors

		public Section()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties changes

		public string Title
		{
			get
			{
				return sectionControl1.Title;
			}
			set
			{
				sectionControl1.Title = value;
			}
		}

		public string Caption
		{
			get
			{
				return m_caption;
			}
			set
			{
				m_caption = value;
			}
		}

		public bool GradBackground
		{
			get
			{
				return m_gradBackground;
			}
			set
			{
				m_gradBackground = value;
				// Refresh repaints at once, so switching the gradient on or off shows immediately.
				this.Refresh();
			}
		}

		#endregion

		#region Drawing etc.

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			sectionControl1.Left = 1;
			sectionControl1.Top = 1;
			// For example, a panel 358 wide gets a header from x=1 to x=357, so the header does
			// not cover the left and right outline edges.
			sectionControl1.Width = this.Width - 2;
		}

		/// <summary>
		/// The area below the header. Because this is declared with new, only code holding a
		/// Section reference sees the shifted value; a header 20 high moves Y from 0 to 20.
		/// </summary>
		public new Rectangle ClientRectangle
		{
			get
			{
				Rectangle rect = base.ClientRectangle;
				rect.Y += sectionControl1.Height;
				return rect;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			Graphics g = e.Graphics;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

			if (GradBackground)
			{
				// An angle of 0 gives a horizontal gradient from black on the left to dark grey on
				// the right, filling the shifted area so the header keeps its own colours.
				using ( LinearGradientBrush br = new LinearGradientBrush(ClientRectangle,Color.Black,Color.FromArgb(61,61,61),0f,true))
				{
					e.Graphics.FillRectangle(br,ClientRectangle);
				}
			}

			e.Graphics.DrawRectangle(Pens.Silver,new Rectangle(0,0,Width-1,Height-1));
			e.Graphics.DrawLine(Pens.Silver,0,sectionControl1.Bottom,Right,sectionControl1.Bottom);

		}

		#endregion
		#region Disposal

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.sectionControl1 = new L2.CommonControls.SectionControl();
            this.SuspendLayout();
            // 
            // sectionControl1
            // 
            this.sectionControl1.BackColor = System.Drawing.Color.Black;
            this.sectionControl1.BorderColor = System.Drawing.Color.Gray;
            this.sectionControl1.BordersToPaint = L2.CommonControls.BaseControl.EBorders.EBorderLeft | L2.CommonControls.BaseControl.EBorders.EBorderTop | L2.CommonControls.BaseControl.EBorders.EBorderRight | L2.CommonControls.BaseControl.EBorders.EBorderBottom;
            this.sectionControl1.BorderThickness = ((uint)(0u));
            this.sectionControl1.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.sectionControl1.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.sectionControl1.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.sectionControl1.ExpandState = ((L2.CommonControls.SectionControl.State)(((L2.CommonControls.SectionControl.State.CONTRACTED | L2.CommonControls.SectionControl.State.NORMAL))));
            this.sectionControl1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sectionControl1.ForeColor = System.Drawing.Color.White;
            this.sectionControl1.HighlightEnabled = false;
            this.sectionControl1.Location = new System.Drawing.Point(0, 0);
            this.sectionControl1.Margin = new System.Windows.Forms.Padding(0);
            this.sectionControl1.Name = "sectionControl1";
            this.sectionControl1.ShowArrow = false;
            this.sectionControl1.Size = new System.Drawing.Size(358, 20);
            this.sectionControl1.TabIndex = 99;
            this.sectionControl1.TabStop = false;
            this.sectionControl1.Title = "";
            this.sectionControl1.TitleCenter = "";
            this.sectionControl1.TitleCenterColor = System.Drawing.Color.White;
            this.sectionControl1.TitleColour = System.Drawing.Color.White;
            this.sectionControl1.TitleFont = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
            this.sectionControl1.TitleImage = null;
            this.sectionControl1.TitleImagePlacement = L2.CommonControls.SectionControl.ETitleImagePlacement.EImageOnLeft;
            // 
            // Section
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.sectionControl1);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Silver;
            this.Name = "Section";
            this.Size = new System.Drawing.Size(358, 103);
            this.ResumeLayout(false);

        }

        #endregion
	}
}
