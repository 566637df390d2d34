/*
 * Holds the data for one entry of a sidebar bar (text, image, tag and enabled flag) and paints it
 * as a vertically shaded band. Its size and colours come from the owning OutlookBar: the height is
 * the bar's ButtonHeight, the width is the bar's width less 2, and the gradient pair depends on
 * the selected, hover and enabled state passed to PaintButton. Changing Text or Image invalidates
 * the owner so that it repaints.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace OutlookStyleControls
{
	/// <summary>
	/// Encapsulates a button on the outlook bar control
	/// </summary>
	public class OutlookBarButton
	{
		protected Image image;
		protected object tag;
		protected OutlookBar parent;
		protected string text;
		protected int height;

		private bool enabled = true;

		[Category("Behavior"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Indicates wether the button is enabled")]
		public bool Enabled
		{
			get{
				return this.enabled;
			}
			set{
				this.enabled = value;
			}
		}

		[Category("Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("The image that will be displayed on the button")]
		public Image Image{
			get{
				return this.image;
			}
			set{
				this.image = value;
				this.parent.Invalidate();
			}
		}

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("User-defined data to be associated with the button")]
		public object Tag
		{
			get{
				return this.tag;
			}
			set{
				this.tag = value;
			}
		}

		/// <summary>
		/// Initializes an instance of outlook bar button
		/// </summary>
		public OutlookBarButton()
		{
			// A fresh OutlookBar is created so that parent is not null and the Text and Image
			// setters can invalidate it; sizes then follow that bar instead of the 30 and 60
			// fallbacks.
			this.parent = new OutlookBar();
			this.text = "";
		}


		/// <summary>
		/// Initializes an instance of outlook bar button.
		/// </summary>
		/// <param name="parent">Parent outlook bar button</param>
		public OutlookBarButton(OutlookBar parent)
		{
			this.parent = parent;
			this.text = "";
		}


		internal OutlookBar Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				this.parent = value;
			}
		}

		
		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("The text that will be displayed on the button")]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
				this.parent.Invalidate();
			}
		}


		/// <summary>
		/// Calculates the height of the button
		/// </summary>
		public int Height
		{
			get
			{
				// 30 is used only when parent is null, which the Parent setter can bring about.
				if( this.parent != null )
					return this.parent.ButtonHeight;
				else
					return 30;
			}
		}


		/// <summary>
		/// Calculates the width of the button
		/// </summary>
		public int Width
		{
			get
			{
				// For a bar 150 pixels wide, this gives 148.
				if( this.parent != null )
					return this.parent.Width - 2;
				else
					return 60;
			}
		}


		/// <summary>
		/// Paints the button
		/// </summary>
		/// <param name="graphics"> Graphics object that will be used for rendering the button</param>
		/// <param name="x">X ordinate of where the top left corner of the button will be rendered</param>
		/// <param name="y">Y ordinate of where the top left corner of the button will be rendered</param>
		/// <param name="IsSelected">Determines if the button is selected and should be rendered as such</param>
		/// <param name="IsHovering">Determines if the button is receiving a mouse over event and should be rendered as such</param>
		public void PaintButton( Graphics graphics, int x, int y, bool IsSelected, bool IsHovering )
		{
            LinearGradientBrush buttonBrush;
			// The gradient rectangle spans the button's height from y, and with the 90 degree
			// angle the first colour sits at the top and the second at the bottom.
			Rectangle rect = new Rectangle(0, y, this.Width, this.Height);
			if (this.enabled)
			{
				if (IsSelected)
				{
					// Hovering over the selected button reverses the selected pair, putting dark
					// on top instead of light.
					if (IsHovering)
					{
						buttonBrush = new LinearGradientBrush(rect, this.parent.GradientButtonSelectedDark, this.parent.GradientButtonSelectedLight, 90f);
					}
					else
					{
						buttonBrush = new LinearGradientBrush(rect, this.parent.GradientButtonSelectedLight, this.parent.GradientButtonSelectedDark, 90f);
					}
				}
				else if (IsHovering)
				{
					buttonBrush = new LinearGradientBrush(rect, this.parent.GradientButtonHoverLight, this.parent.GradientButtonHoverDark, 90f);
				}
				else
				{
					buttonBrush = new LinearGradientBrush(rect, this.parent.GradientButtonNormalLight, this.parent.GradientButtonNormalDark, 90f);
				}

			}
			else
			{
				// A disabled button is always drawn with the normal colours, whatever IsSelected
				// and IsHovering say.
				buttonBrush = new LinearGradientBrush(rect, this.parent.GradientButtonNormalLight, this.parent.GradientButtonNormalDark, 90f);
			}

			// Paint the button

            graphics.FillRectangle(buttonBrush, x, y, this.Width, this.Height);
            // A new brush is made on every paint, so it is disposed right after the fill.
            buttonBrush.Dispose();

			// Paint the text
		  
			if( this.text.Length > 0 )
				graphics.DrawString( this.Text, this.parent.Font, Brushes.Black, 36, y + this.Height/2 - this.parent.Font.Height / 2);
			
			// Paint the image
			if( this.image != null )
                graphics.DrawImage(this.image, 18 - this.image.Width / 2, y + this.Height / 2 - this.image.Height / 2, this.image.Width, this.image.Height);
		}
	}
}
