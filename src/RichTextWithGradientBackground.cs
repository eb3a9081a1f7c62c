using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Troubleshooter
{
	/// <summary>
	/// Summary description for RichTextWithGradientBackground.
	/// </summary>
    public class RichTextWithGradientBackground : RichTextBox
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public RichTextWithGradientBackground()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Paints a horizontal black to dark grey gradient across the whole client area behind the
		/// text.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);

			// Angle 0 makes the gradient run left to right; the brush is disposed after each
			// paint.
			using( LinearGradientBrush brush = 
                       new LinearGradientBrush( this.ClientRectangle, 
                       Color.Black, 
                       Color.FromArgb(61,61,61),
                       0, 
                       true) )
				pevent.Graphics.FillRectangle( brush, this.ClientRectangle );
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
