/*
 * Draws a ring control split into eight 45-degree octants, each held in a nested RingOctant object
 * with its angles, extensions, colour, visibility and optional inner and outer text cells. The
 * ring owns the octants array and attaches each octant by index, in its constructor or when a
 * section property replaces one. After that, setter calls on an octant forward the new value to
 * the ring's SetOctant methods, which clamp the index, store the value and repaint. Colour and
 * visibility changes also hand the octant to the base class's ring sections through
 * HighlightSection. Click and hover events are raised through internal helpers, and
 * RingOctantConverter lets the designer expand each octant's properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{
	[
		ToolboxItem(true),
		ToolboxBitmap(typeof(FensavanRing), "Oval"),
	]
	public partial class FensavanRing : FensavanShape
	{
		// an octant has four parameters, that can be set by properties:
		// - start angle, or rotation angle relative to the north
		// - opening angle
		// - extension define how long from the ring-width the octant will be extended on the inner and outer regions

		public delegate void OctantClicked(object sender, RingOctant octant);
		public delegate void OctantHover(object sender, RingOctant octant);

		public enum RingBorderStyle { arc, line };

		/// <summary>
		/// Raised through CallOctantClicked and CallOctantHover, with the octant involved as the
		/// second argument.
		/// </summary>
		[Category("Fensavan.Display"),
			Description("fires when the ring octant has been clicked")]
		public event OctantClicked fensavanOctantClicked;

		[Category("Fensavan.Display"),
			Description("fires when the ring octant is being hovered over")]
		public event OctantHover fensavanOctantHover;

		[Category("Fensavan.Display"),
			Description("gives the width of the displayed ring")]
		public int RingWidth
		{
			get { return ringWidth; }

			// SetRingWidth clamps the value against the control's current width and height, so set
			// the size before the ring width.
			set { SetRingWidth(value); }
		}

		/// <summary>
		/// These hidden auto-properties (corner radius, rotation, text rotation, gradient) are kept
		/// out of the property grid and IntelliSense; no code in this class reads them.
		/// </summary>
		[Category("Fensavan.Display"),
			Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never)
		]
		public int CornerRadius
		{
			get;
			set;
		}

		[Category("Fensavan.Display"),
			Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never)
		]
		public int RotationAngle
		{
			get;
			set;
		}

		[Category("Fensavan.Display"),
			Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never)
		]
		public bool RotateText
		{
			get;
			set;
		}

		[Category("Fensavan.Display"),
			Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never)
		]
		public GradientStyleEnum GradientStyle
		{
			get;
			set;
		}

		[Category("Fensavan.Display"),
			Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never)
		]
		public GradientEnum Gradient
		{
			get;
			set;
		}

		/// <summary>
		/// Reads the base class field directly but writes through the base setter.
		/// </summary>
		[Category("Fensavan.Display"),
			Description("Determines whether treshold violations are added to the application's trip log"),
		]
		public bool AddToTripLog
		{
			get { return needsTripLogSetting; }
			set { setNeedsTripLog(value); }
		}

		[Category("Fensavan.Display.Sections"),
			Description("get/set the octant parameters (north-right octant, i.e. NNE)"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public RingOctant NorthRight
		{
			// Stores the object and attaches it to this ring at its index.
			set
			{
				SetOctantAt(0, value);
			}
			// Index 0 matches the first entry of both octants and names; the eight section
			// properties follow the same order as those arrays.
			get
			{
				return octants[0];
			}
		}

		[Category("Fensavan.Display.Sections"),
			Description("get/set the octant parameters (east-left octant, i.e. ENE)"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public RingOctant EastLeft
		{
			set
			{
				SetOctantAt(1, value);
			}
			get
			{
				return octants[1];
			}
		}

		[Category("Fensavan.Display.Sections"),
			Description("get/set the octant parameters (east-right octant, i.e. ESE)"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public RingOctant EastRight
		{
			set
			{
				SetOctantAt(2, value);
			}
			get
			{
				return octants[2];
			}
		}

		[Category("Fensavan.Display.Sections"),
			Description("get/set the octant parameters (south-left octant, i.e. SSE)"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public RingOctant SouthLeft
		{
			set
			{
				SetOctantAt(3, value);
			}
			get
			{
				return octants[3];
			}
		}

		[Category("Fensavan.Display.Sections"),
			Description("get/set the octant parameters (south-right octant, i.e. SSW)"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public RingOctant SouthRight
		{
			set { SetOctantAt(4, value); }
			get { return octants[4]; }
		}

		[Category("Fensavan.Display.Sections"),
			Description("get/set the octant parameters (west-left octant, i.e. WSW)"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public RingOctant WestLeft
		{
			set { SetOctantAt(5, value); }
			get { return octants[5]; }
		}

		[Category("Fensavan.Display.Sections"),
			Description("get/set the octant parameters (west-rigth octant, i.e. WNW)"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public RingOctant WestRight
		{
			set { SetOctantAt(6, value); }
			get { return octants[6]; }
		}

		[Category("Fensavan.Display.Sections"),
			Description("get/set the octant parameters (north-left octant, i.e. NNW)"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public RingOctant NorthLeft
		{
			set { SetOctantAt(7, value); }
			get { return octants[7]; }
		}

		/// <summary>
		/// One text cell of an octant. SetNumberRows creates outer cells with row 1 and inner cells
		/// with row 2. Index is the cell's position within its row, and relFilled is the filled
		/// fraction, 1.0 by default.
		/// </summary>
		public class RingOctantCell
		{
			RingOctant octant;
			public Color BackColor;
			public string Text;
			public bool Visible;

			internal Region rgn;
			internal int index;
			internal int row;

			internal float relFilled;

			// use this to set what percentage of the area of the rectangle cell is to be filled
			// in on the inner surface of the ring-shaped rectangle
			//
			// setting parameter to 1.0 means to fill the whole cell
			//
			// invalidate the ring to force a complete re-draw of this cell and the adjacent cells
			//
			public void SetFilled(float value)
			{
				// The equality check runs before clamping, so repeating the current value skips
				// the repaint. By contrast, 1.5 on a cell already at 1.0 still clamps to 1.0 and
				// repaints.
				if (value == relFilled) { return; }

				if (value < 0.0f) { value = 0.0f; }
				if (value > 1.0f) { value = 1.0f; }

				relFilled = value;
				// Reaches the ring through the owning octant, so the octant must already be
				// attached to a ring.
				octant.ring.Invalidate();
			}

			public float GetFilled()
			{
				return relFilled;
			}

			public int GetRow()
			{
				return row;
			}

			public int GetIndex()
			{
				return index;
			}

			public RingOctantCell(RingOctant oct, int index, int row)
			{
				this.octant = oct;
				this.index = index;
				this.row = row;

				BackColor = Color.Black;
				Visible = true;
				relFilled = 1.0f;

				Text = "";
			}

			public RingOctantCell(RingOctant oct, int index, int row, string text, Color backColor)
			{
				this.octant = oct;
				this.index = index;
				this.row = row;

				BackColor = backColor;
				Text = text;
				Visible = true;
				relFilled = 1.0f;
			}
		}

		/// <summary>
		/// Settings of one octant. Until SetRing attaches it, the setters only store values. After
		/// that they also call the matching ring method, passing this octant's index from the
		/// octant field.
		/// </summary>
		[TypeConverter(typeof(RingOctantConverter))]
		public class RingOctant
		{
			public delegate void ringSectionClicked(object sender, MouseEventArgs e);

			[Category("Fensavan.Display"),
				Description("fires when the octant has been clicked")]
			public event ringSectionClicked octantClicked;

			[Category("Fensavan.Display"),
				Description("if 'true' then the specific octant is visible"),
				DefaultValue(false)
			]
			public bool OctantVisible
			{
				get { return visible; }
				set { SetVisible(value); }
			}

			[Category("Fensavan.Display"),
				Description("octant color")
			]
			public Color SectionColor
			{
				get { return color; }
				set { SetColor(value); }
			}

			[Category("Fensavan.Display"),
				Description("octant inner extension (to ring width)")
			]
			public float InnerExtension
			{
				get { return inExtension; }
				set { SetInnerExtension(value); }
			}

			[Category("Fensavan.Display"),
				Description("octant outer extension (to ring width)")
			]
			public float OuterExtension
			{
				get { return outExtension; }
				set { SetOuterExtension(value); }
			}

			[Category("Fensavan.Display"),
				Description("octant sweep angle (default = 45 degrees)")
			]
			public float OctantSweepAngle
			{
				get { return GetSweepAngle(); }
				set { SetSweepAngle(value); }
			}

			[Category("Fensavan.Display"),
				Description("octant sweep angle (default = 45 degrees)")
			]
			public float OctantStartAngle
			{
				get { return GetStartAngle(); }
				set { SetStartAngle(value); }
			}

			public RingBorderStyle OuterBorder
			{
				get { return border; }
				set { SetOuterBorder(value); }
			}

			[Category("Fensavan.Display"),
				Description("number of cells displayed in this section (inner and outer)")
			]
			public int NumberCells
			{
				get { return nRows; }
				set { SetNumberRows(value); }
			}

			[Category("Fensavan.Display"),
				Description("backcolor of inner cells displayed in this section")
			]
			public Color InnerCellColor
			{
				get { return inCellBackColor; }
				set { setInCellBackColor(value); }
			}

			[Category("Fensavan.Display"),
				Description("backcolor of outer cells displayed in this section")
			]
			public Color OuterCellColor
			{
				get { return outCellBackColor; }
				set { setOutCellBackColor(value); }
			}

			/// <summary>
			/// Default back colours, used by every cell that SetNumberRows or the row-count
			/// constructor creates later.
			/// </summary>
			internal Color inCellBackColor = Color.LawnGreen;
			internal Color outCellBackColor = Color.LawnGreen;

			/// <summary>
			/// These start as empty arrays rather than null, so the Length checks in the text
			/// setters work before any rows exist.
			/// </summary>
			string[] innerCellText = new string[0];
			string[] outerCellText = new string[0];

			[Category("Fensavan.Display"),
				Description("Provides a list of text labels to be used in the inner cells"),
				DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
				Editor("System.Windows.Forms.Design.StringArrayEditor, System.Design, Version = 2.0.0.0, Culture = neutral, PublicKeyToken = b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))
			]
			public string[] InnerCellText
			{
				get { return innerCellText; }
				set { setInnerCellTextArray(value); }
			}

			[Category("Fensavan.Display"),
				Description("Provides a list of text labels to be used in the inner cells"),
				DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
				Editor("System.Windows.Forms.Design.StringArrayEditor, System.Design, Version = 2.0.0.0, Culture = neutral, PublicKeyToken = b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))
			]
			public string[] OuterCellText
			{
				get { return outerCellText; }
				set { setOuterCellTextArray(value); }
			}

			public RingOctantCell GetHighlightedCell()
			{
				return focusCell;
			}

			void SetOuterBorder(RingBorderStyle value)
			{
				border = value;
				ring.Invalidate();
			}

			void setInCellBackColor(Color value)
			{
				this.inCellBackColor = value;

				// The stored colour still applies to cells created later; with no cells there is
				// nothing to repaint.
				if (innerCells == null) { return; }

				for (int i = 0; i < innerCells.Length; i++)
				{
					innerCells[i].BackColor = value;
				}

				ring.Invalidate();
			}

			void setOutCellBackColor(Color value)
			{
				this.outCellBackColor = value;

				if (outerCells == null) { return; }

				for (int i = 0; i < outerCells.Length; i++)
				{
					outerCells[i].BackColor = value;
				}

				ring.Invalidate();
			}

			string[] getInnerCellTextArray()
			{
				return this.innerCellText;
			}

			void setInnerCellTextArray(string[] items)
			{
				if (items == null) { return; }

				// A longer array replaces the stored one by reference, keeping any null entries. A
				// shorter or equal one is copied into the existing array, whose length stays
				// fixed, and nulls and missing tail entries become empty strings. Example: stored
				// length 4 with items {"a", null} gives {"a", "", "", ""}.
				if (innerCellText.Length < items.Length)
				{
					innerCellText = items;
				}
				else
				{
					for (int i = 0; i < innerCellText.Length; i++)
					{
						if (i < items.Length)
						{
							innerCellText[i] = (items[i] == null) ? "" : items[i];
						}
						else
						{
							innerCellText[i] = "";
						}
					}
				}

				if (innerCells == null) { return; }

				// Copies the texts onto the existing cells by index. SetNumberRows keeps the text
				// array at least nRows long, so every cell has an entry.
				for (int i = 0; i < innerCells.Length; i++)
				{
					innerCells[i].Text = innerCellText[i];
				}

				ring.Invalidate();
			}

			/// <summary>
			/// Same rules as setInnerCellTextArray, applied to the outer text array and the outer
			/// cells.
			/// </summary>
			void setOuterCellTextArray(string[] items)
			{
				if (items == null) { return; }

				if (outerCellText.Length < items.Length)
				{
					outerCellText = items;
				}
				else
				{
					for (int i = 0; i < outerCellText.Length; i++)
					{
						if (i < items.Length)
						{
							outerCellText[i] = (items[i] == null) ? "" : items[i];
						}
						else
						{
							outerCellText[i] = "";
						}
					}
				}

				if (outerCells == null) { return; }

				for (int i = 0; i < outerCells.Length; i++)
				{
					outerCells[i].Text = outerCellText[i];
				}

				ring.Invalidate();
			}

			public RingOctantCell GetInnerCell(int i)
			{
				// Out-of-range indices return null instead of throwing. This includes every index
				// when no rows were ever set, because nRows is then 0.
				if ((i < 0) || (i >= nRows)) { return null; }

				return innerCells[i];
			}

			public RingOctantCell GetOuterCell(int i)
			{
				if ((i < 0) || (i >= nRows)) { return null; }

				return outerCells[i];
			}

			public string GetName()
			{
				// Falls back to a name built from the index, such as "octant3". The ring
				// constructor and SetOctantAt normally set a name from the names array.
				if ((name == null) || (name.Length == 0))
				{
					name = "octant" + this.octant.ToString();
				}

				return name;
			}

			public void SetName(string value)
			{
				this.name = value;
			}

			public void SetOctant(int value)
			{
				this.octant = value;
			}

			public void SetRing(FensavanRing ring)
			{
				this.ring = ring;
			}

			/// <summary>
			/// While the octant is not yet attached to a ring, the value is only stored. The
			/// FensavanRing constructor later pushes visibility and colour to the ring.
			/// </summary>
			public void SetVisible(bool value)
			{
				this.visible = value;

				if (ring != null)
				{
					ring.SetOctantVisible(octant, visible);
				}
			}

			/// <summary>
			/// Same attach rule as SetVisible: the colour is stored even before the octant has a
			/// ring.
			/// </summary>
			public void SetColor(Color value)
			{
				this.color = value;

				if (ring != null)
				{
					ring.SetOctantColor(octant, color);
				}
			}

			public float GetStartAngle()
			{
				return startAngle;
			}

			public void SetStartAngle(float value)
			{
				// Keeps the start within 45 degrees of the constructor's start angle. Example:
				// base 90 with value 200 gives 135, and value 20 gives 45.
				if (value < startAngleBase - 45.0f)
				{
					value = startAngleBase - 45.0f;
				}
				if (value > startAngleBase + 45.0f)
				{
					value = startAngleBase + 45.0f;
				}

				this.startAngle = value;

				if (ring != null)
				{
					ring.SetOctantStartAngle(octant, startAngle);
				}
			}

			public void SetSweepAngle(float value)
			{
				if (value < -45.0f) { value = -45.0f; }
				if (value > 45.0f) { value = 45.0f; }

				// Only the difference from the constructor's sweep is stored, so GetSweepAngle
				// returns the clamped value. Example: sweep 45 and value 30 store 15, and 45 - 15
				// gives 30 back.
				this.sweepAngleAdjustment = this.sweepAngle - value;

				if (ring != null)
				{
					ring.SetOctantSweepAdjustment(octant, sweepAngleAdjustment);
				}
			}

			public float GetSweepAngle()
			{
				return sweepAngle - sweepAngleAdjustment;
			}

			/// <summary>
			/// No range check here; the value is stored and passed to the ring as given.
			/// </summary>
			public void SetInnerExtension(float value)
			{
				this.inExtension = value;

				if (ring != null)
				{
					ring.SetOctantInnerExtension(octant, value);
				}
			}

			public void SetOuterExtension(float value)
			{
				this.outExtension = value;

				if (ring != null)
				{
					ring.SetOctantOuterExtension(octant, value);
				}
			}

			public void SetNumberRows(int value)
			{
				// Both cell arrays are rebuilt from scratch, so fill fractions, visibility and
				// colours set directly on the old cells are lost. The text arrays grow only when
				// shorter than the row count, and they keep their existing entries.
				if (value < 0) { value = 0; }

				nRows = value;

				innerCells = new RingOctantCell[nRows];
				outerCells = new RingOctantCell[nRows];

				string[] inCells = innerCellText;

				if ((innerCellText == null) || (innerCellText.Length < nRows))
				{
					innerCellText = new string[nRows];
					if (inCells != null) { inCells.CopyTo(innerCellText, 0); }
				}

				string[] outCells = outerCellText;

				if ((outerCellText == null) || (outerCellText.Length < nRows))
				{
					outerCellText = new string[nRows];
					if (outCells != null) { outCells.CopyTo(outerCellText, 0); }
				}

				string txt;

				for (int i = 0; i < nRows; i++)
				{
					// A missing text falls back to the row index. Example: 3 rows with stored
					// texts {"x"} give "x", "1", "2".
					txt = (innerCellText[i] != null) ? innerCellText[i] : i.ToString();
					innerCells[i] = new RingOctantCell(this, i, 2, txt, inCellBackColor);

					txt = (outerCellText[i] != null) ? outerCellText[i] : i.ToString();
					outerCells[i] = new RingOctantCell(this, i, 1, txt, outCellBackColor);
				}
			}

			/// <summary>
			/// The octant field is the index 0 to 7 into the ring's octants and names arrays.
			/// startAngleBase is the constructor's start angle and anchors the limit in
			/// SetStartAngle.
			/// </summary>
			internal FensavanRing ring;
			public int octant;
			internal RingBorderStyle border;
			internal float startAngle;
			internal float sweepAngle;
			internal float inExtension;
			internal float outExtension;
			internal float sweepAngleAdjustment;
			internal float startAngleBase;
			public Color color;
			internal bool visible;
			internal int nRows;
			string name;

			RingOctantCell[] innerCells;
			RingOctantCell[] outerCells;

			internal RingOctantCell focusCell;

			/// <summary>
			/// Both start fields get the same value, so SetStartAngle's window is centred on it.
			/// These constructors create no cells, so GetInnerCell and GetOuterCell return null
			/// until SetNumberRows is called.
			/// </summary>
			public RingOctant(float startAngle,
							float sweepAngle,
							Color color,
							bool visible)
			{
				this.startAngle = this.startAngleBase = startAngle;
				this.sweepAngle = sweepAngle;
				this.color = color;
				this.visible = visible;

				this.inExtension = 0.0f;
				this.outExtension = 0.0f;
				this.sweepAngleAdjustment = 0.0f;
			}

			public RingOctant(float startAngle,
									float sweepAngle,
									float extension,
									Color color,
									bool visible)
			{
				this.startAngle = this.startAngleBase = startAngle;
				this.sweepAngle = sweepAngle;
				this.color = color;
				this.visible = visible;

				this.inExtension = extension;
				this.sweepAngleAdjustment = 0.0f;
			}

			public RingOctant(float startAngle,
								float sweepAngle,
								float innerExtension,
								float outerExtension,
								Color color,
								bool visible)
			{
				this.startAngle = this.startAngleBase = startAngle;
				this.sweepAngle = sweepAngle;
				this.color = color;
				this.visible = visible;

				this.inExtension = innerExtension;
				this.outExtension = outerExtension;
				this.sweepAngleAdjustment = 0.0f;
			}

			/// <summary>
			/// Builds the cells the same way as SetNumberRows. Since the text arrays start empty,
			/// every cell gets its row index as text and the default back colour.
			/// </summary>
			public RingOctant(float startAngle, float sweepAngle,
								float innerExtension, float outerExtension,
								Color color, bool visible, int numRows)
			{
				this.startAngle = this.startAngleBase = startAngle;
				this.sweepAngle = sweepAngle;
				this.color = color;
				this.visible = visible;

				this.inExtension = innerExtension;
				this.outExtension = outerExtension;
				this.sweepAngleAdjustment = 0.0f;

				if (numRows < 0) { numRows = 0; }

				nRows = numRows;

				innerCells = new RingOctantCell[nRows];
				outerCells = new RingOctantCell[nRows];

				string[] inCells = innerCellText;

				if ((innerCellText == null) || (innerCellText.Length < nRows))
				{
					innerCellText = new string[nRows];
					if (inCells != null) { inCells.CopyTo(innerCellText, 0); }
				}

				string[] outCells = outerCellText;

				if ((outerCellText == null) || (outerCellText.Length < nRows))
				{
					outerCellText = new string[nRows];
					if (outCells != null) { outCells.CopyTo(innerCellText, 0); }
				}

				string txt;

				for (int i = 0; i < nRows; i++)
				{
					txt = (innerCellText[i] != null) ? innerCellText[i] : i.ToString();
					innerCells[i] = new RingOctantCell(this, i, 2, txt, inCellBackColor);

					txt = (outerCellText[i] != null) ? outerCellText[i] : i.ToString();
					outerCells[i] = new RingOctantCell(this, i, 1, txt, outCellBackColor);
				}
			}

			public void callClick(object sender, MouseEventArgs e)
			{
				// Raises octantClicked with the given sender and mouse arguments; nothing happens
				// when no handler is attached.
				if (octantClicked != null) { octantClicked(sender, e); }
			}
		}

		/// <summary>
		/// Property names by octant index, in the same order as octants, so SetName gives each
		/// octant the name of the property that exposes it.
		/// </summary>
		string[] names = new string[] { "NorthRight",
									"EastLeft",
									"EastRight",
									"SouthLeft",
									"SouthRight",
									"WestLeft",
									"WestRight",
									"NorthLeft"
		};

		/// <summary>
		/// Default octant i starts at (270 + 45 * i) mod 360 degrees and sweeps 45 degrees, so
		/// together the eight cover the whole circle; all start hidden and green.
		/// </summary>
		RingOctant[] octants = new RingOctant[8] { new RingOctant(270.0f, 45.0f,
																	Color.Green, false),
													new RingOctant(315.0f, 45.0f,
																	Color.Green, false),
													new RingOctant(0.0f, 45.0f,
																	Color.Green, false),
													new RingOctant(45.0f, 45.0f,
																	Color.Green, false),
													new RingOctant(90.0f, 45.0f,
																	Color.Green, false),
													new RingOctant(135.0f, 45.0f,
																	Color.Green, false),
													new RingOctant(180.0f, 45.0f,
																	Color.Green, false),
													new RingOctant(225.0f, 45.0f,
																	Color.Green, false)
		};

		// these values decide how much the ring sections may be extended
		// in addition to the width of the ring
		float ringExtension;

		public FensavanRing()
		{
			InitializeComponent();

			setShapeType(ShapeTypes.ring);

			// Each default octant is attached (index, ring, name) before its visibility and colour
			// are pushed, so later setter calls on it reach this ring. The bound of 8 matches both
			// arrays.
			for (int i = 0; i < 8; i++)
			{
				octants[i].SetOctant(i);
				octants[i].SetRing(this);
				octants[i].SetName(names[i]);
				SetOctantVisible(i, octants[i].visible);
				SetOctantColor(i, octants[i].color);
			}
		}

		public bool IsPointOnRing(Point p)
		{
			return isPointOnShape(p);
		}

		public bool IsPointOnRingOctant(Point p, RingOctant octant)
		{
			// Looks for the base class's ring section built for this octant object and tests the
			// point only against that section; returns false if no section matches.
			foreach (FensavanShapeUtils.RingSection rs in ringSections.Values)
			{
				if (rs.octant == octant) { return isPointOnRingSection(p, rs); }
			}
			return false;
		}

		public void SetOctantInnerExtension(int octant, float value)
		{
			// An out-of-range index is clamped to the nearest end instead of being rejected, so 9
			// updates octant 7 and -1 updates octant 0.
			if (octant < 0) { octant = 0; }
			if (octant > 7) { octant = 7; }

			octants[octant].inExtension = value;

			this.Invalidate();
		}

		/// <summary>
		/// Largest outer extension among the octants, as last computed by SetOctantOuterExtension.
		/// </summary>
		public float GetRingExtension()
		{
			return this.ringExtension;
		}

		public void SetOctantOuterExtension(int octant, float value)
		{
			if (octant < 0) { octant = 0; }
			if (octant > 7) { octant = 7; }

			octants[octant].outExtension = value;

			// Recomputes the largest outer extension over all octants, starting from 0, so
			// negative extensions leave ringExtension at 0. Example: extensions 5, 12 and -3 give
			// 12.
			float overallExtender = 0.0f;

			foreach (RingOctant oct in octants)
			{
				if (oct.outExtension > overallExtender) { overallExtender = oct.outExtension; }
			}

			this.ringExtension = overallExtender;

			this.Invalidate();
		}

		public void SetOctantStartAngle(int octant, float value)
		{
			// Same index clamping as SetOctantInnerExtension.
			if (octant < 0) { octant = 0; }
			if (octant > 7) { octant = 7; }

			octants[octant].startAngle = value;

			this.Invalidate();
		}

		public void SetOctantSweepAdjustment(int octant, float value)
		{
			if (octant < 0) { octant = 0; }
			if (octant > 7) { octant = 7; }

			// The adjustment is subtracted from the octant's base sweep, as in
			// RingOctant.GetSweepAngle.
			octants[octant].sweepAngleAdjustment = value;

			this.Invalidate();
		}

		public void SetOctantColor(int octant, Color color)
		{
			if (octant < 0) { octant = 0; }
			if (octant > 7) { octant = 7; }

			octants[octant].color = color;
			// Colour and visibility changes both hand the octant to HighlightSection, which
			// repaints the control.
			HighlightSection(octants[octant]);
		}

		public void SetOctantVisible(int octant, bool visible)
		{
			if (octant < 0) { octant = 0; }
			if (octant > 7) { octant = 7; }

			octants[octant].visible = visible;
			HighlightSection(octants[octant]);
		}

		public void HighlightSection(RingOctant oct)
		{
			// Passes the octant object itself to the base class's ring section handling, then
			// repaints.
			this.AddRingSection(oct);

			this.Invalidate();
		}

		public void RemoveHighlightedSection(float startAngle, float sweepAngle)
		{
			// Identifies the section by its angles rather than by octant object.
			RemoveRingSection(startAngle, sweepAngle);

			this.Invalidate();
		}

		void SetRingWidth(int value)
		{
			if (value < 1) { value = 1; }

			int m = Math.Min(this.Width, this.Height);

			// The width is clamped to at least 1 and at most half the smaller side. Example: a 100
			// x 60 control turns 50 into 30.
			if (value > m / 2) { value = m / 2; }

			this.ringWidth = value;

			this.Invalidate();
		}

		private void SetOctantAt(int i, RingOctant value)
		{
			// Stores the new object, attaches it, then pushes its visibility and colour. The value
			// must not be null, because it is used right after being stored.
			octants[i] = value;
			value.SetOctant(i);
			value.SetRing(this);
			value.SetName(names[i]);
			SetOctantVisible(i, value.visible);
			SetOctantColor(i, value.color);
		}

		/// <summary>
		/// Internal helpers that raise the ring's public events; nothing happens when no handler is
		/// attached.
		/// </summary>
		internal void CallOctantHover(object sender, RingOctant octant)
		{
			if (fensavanOctantHover != null) { fensavanOctantHover(sender, octant); }
		}

		internal void CallOctantClicked(object sender, RingOctant octant)
		{
			if (fensavanOctantClicked != null) { fensavanOctantClicked(sender, octant); }
		}
	}

	/// <summary>
	/// Lets the property grid expand a RingOctant into its own properties. GetProperties ignores
	/// the instance and the attribute filter and returns the RingOctant type's properties.
	/// </summary>
	public class RingOctantConverter : TypeConverter
	{
		public RingOctantConverter()
			: base()
		{
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(typeof(FensavanRing.RingOctant));
		}
	}
}
