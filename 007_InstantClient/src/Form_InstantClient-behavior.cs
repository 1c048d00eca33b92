/*
 * Event handlers for the client's main form, which is split over partial class files. The
 * draw-mode combo goes through Switch_Drawmode, which shows the video panel, the text panel or the
 * chart. For text it can rebuild text from tempdata, and for charts it sets the chart's display
 * mode. Other handlers set chart options, open or close the input panel (resizing the form), run
 * menu commands and apply colour themes. They also set the line-end postfix and rebuild the
 * property combo from the STOCK and META lists. They share form fields such as plotMode, drawmode,
 * the address fields protocol through property, property_list, postfix and colormode.
 */
using Fensavan;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Instant_Client
{
	/// <summary>
	/// Instant Client のクラス。
	/// </summary>
	public partial class Form_InstantClient : FensavanForm
	{
		/******************************************************************************************************
		 * 表示タイプの切り替え                                                                                     *
		 ******************************************************************************************************/
		private void Switch_Drawmode(dynamic dm)
		{
			// 変更が無い場合はスルー
			if (plotMode == dm && Pn_video.Visible == (Cb_Drawmode.SelectedItem.ToString() == "video"))
			{
				// The return is taken only when the mode is unchanged and the video panel's
				// visibility already matches the combo. Example: in video mode with plotMode still
				// line, picking line again gives equal modes, but the video panel is visible while
				// the choice is not video, so the view switches back.
				return;
			}
			// plotMode is stored even for video, so it keeps the chart mode to compare with on the
			// next call.
			this.plotMode = dm;
			// videoモード
			if (Cb_Drawmode.SelectedItem.ToString() == "video")
			{
				// Exactly one of the three views stays visible in each branch; the XY switch is
				// shown only for non-histogram charts.
				Pn_video.Visible = true;
				Pn_textbox.Visible = false;
				Chart.Visible = false;
				ChB_switchXY.Visible = false;
			}
			// video以外は静止画モード
			else
			{
				// Text表示
				if (dm == FensavanChart.FensavanPlotMode.textbox)
				{
					Pn_textbox.Visible = true;
					Chart.Visible = false;
					Pn_video.Visible = false;
					ChB_switchXY.Visible = false;

					// グラフ表示タイプ変更
					SingleChartType();

					// 過去のデータがあれば保持
					if (protocol == Chart.LinkProtocol
						&& context == Chart.LinkContext
						&& subsystem == Chart.LinkSubSystem
						&& server == Chart.LinkServer
						&& device == Chart.LinkDevice
						&& property == Chart.LinkProperty)
					{
						// tempdata is reused only when all six address fields equal the chart's
						// link, so text from a different address is not redrawn under the current
						// one.
						Create_Data(tempdata, Chart.GetLinkOutputChannelNames());
					}
				}
				// グラフ表示
				else
				{
					// The XY switch is hidden whenever isHistogram returns true for the new mode.
					ChB_switchXY.Visible = !isHistogram(dm);
					Pn_textbox.Visible = false;
					Pn_video.Visible = false;
					Chart.Visible = true;

					// 表示モード変更
					Chart.SetDisplayMode(dm);

					// The redraw follows SetDisplayMode so the chart paints in the mode just set.
					Chart.RedrawContent();
				}
				
			}
		}

		/******************************************************************************************************
		 * 表示タイプ変更(イベント呼び出し元)                                                                       *
		 ******************************************************************************************************/
		private void Cb_Drawmode_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// The combo's text decides both the video test and the enum name parsed below.
			string name = Cb_Drawmode.SelectedItem.ToString();
			if( name != "video")
			{
				// Parsing ignores case, so a combo item must match an FensavanPlotMode name apart from
				// case; any other text throws here.
				this.drawmode = (FensavanChart.FensavanPlotMode)Enum.Parse(typeof(FensavanChart.FensavanPlotMode), Cb_Drawmode.SelectedItem.ToString(),true);

			}
			// When "video" is chosen, drawmode keeps the last chart mode; Switch_Drawmode still
			// switches, because the video panel does not match the choice yet.
			Switch_Drawmode(drawmode);
		}

		/******************************************************************************************************
		 * AutoScaleのチェックボックスが変更された時のイベント                                                        *
		 * chartのAutoScaleプロパティをチェックに応じて変更                                                          *
		 ******************************************************************************************************/
		private void ChB_autoscale_CheckedChanged(object sender, EventArgs e)
		{
			// AutoScaleにチェックした場合の処理
			if (ChB_autoscale.Checked)
			{
				// Checking turns scaling on and sets updates to always; unchecking does the
				// opposite, with updates off.
				Chart.AutoScale (true);
				Chart.AutoScaleUpdate = FensavanChart.AutoScaleMode.always;		// オープン直後の自動拡大をやめる

			// AutoScaleのチェックを外した場合の処理
			}
			else
			{
				Chart.AutoScale(false);
				Chart.AutoScaleUpdate = FensavanChart.AutoScaleMode.off;
			}
		}

		/******************************************************************************************************
		 * Log表示のチェックボックスが変更された時のイベント                                                        *
		 * chartのGraphStyleプロパティをチェックに応じて変更                                                       　*
		 ******************************************************************************************************/
		private void ChB_logscale_CheckedChanged(object sender, EventArgs e)
		{
			// チェックをONにした場合
			if (ChB_logscale.Checked)
			{
				// Checked selects LIN_LOG and unchecked selects LIN_LIN; nothing else changes the
				// chart here.
				Chart.GraphStyle = FensavanChart.FensavanGraphStyle.LIN_LOG;

			// チェックをOFFにした場合
			}
			else
			{
				Chart.GraphStyle = FensavanChart.FensavanGraphStyle.LIN_LIN;
			}
		}

		/******************************************************************************************************
		 * input panel表示のチェックボックスが変更された時のイベント                                                *
		 ******************************************************************************************************/
		private void ChB_inputpanel_CheckedChanged(object sender, EventArgs e)
		{
			
			// The form grows by the panel's width before the panel is shown and shrinks by the
			// same width after it is hidden. The plot area therefore keeps its size, as long as
			// Pn_input.Width does not change between the two.
			if (ChB_inputpanel.Checked)
			{
				this.Width += Pn_input.Width;
				// The STRUCT table is shown when the input type text starts with "STRUCT", and
				// hidden otherwise.
				Pn_input.Visible = true;

				// データタイプがSTRUCTタイプだった場合の処理
				dislayInputStuctTable(Cb_InputDatatype.Text.StartsWith("STRUCT"));
			}
			else
			{
				Pn_input.Visible = false;
				// Clearing write access whenever the panel closes means it starts unchecked the
				// next time the panel opens.
				ChB_WriteAccess.Checked = false;
				// Typed input data is kept only when the keep-input-settings menu item is checked.
				if (!keepInputSettingsToolStripMenuItem.Checked)
				{
					Tb_Inputdata.Clear();
				}
				this.Width -= Pn_input.Width;
			}
			// Focus is moved off the controls after each toggle, as it is after resizing and on
			// first showing.
			this.focus_out();
		}

		/******************************************************************************************************
		 * サイズ変更になったらフォーカスアウト                                                                        *
		 ******************************************************************************************************/
		private void Form_InstantClient_Resize(object sender, EventArgs e)
		{
			this.focus_out();
		}

		private void SaveSettingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("Are you sure you want to save the current settings?" , "Confirm Save" , MessageBoxButtons.OKCancel,
				MessageBoxIcon.Question ,MessageBoxDefaultButton.Button1) == DialogResult.OK)
			{
				// The settings file is written only when the user confirms with OK; Cancel or
				// closing the box writes nothing.
				this.Create_propertyfile();
			}

		}

		private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Close goes through the form's normal closing path, the same as the window's close
			// button.
			this.Close();
		}

		private void ExportDataToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SaveFileDialog SFD = new SaveFileDialog();

			// 表示ファイル名を設定する。
			SFD.FileName = "newfile.txt";

			// 表示させるフィルタを設定する（テキストファイル／全ファイル）。
			SFD.Filter = "textfile(*.txt)|*txt;*txt|allfile(*.*)|*.*";

			// フィルタの初期値を何番目にするか(インデックス指定、初期値は"1")
			SFD.FilterIndex = 1;
			// ファイルダイアログのタイトルを指定する。
			SFD.Title = "Save";

			// 既存ファイルを指定した場合は上書き確認を表示する。
			SFD.OverwritePrompt = true;

			//　ダイアログを表示し、「保存」ボタンが押されたら、以下の処理を行う。
			if (SFD.ShowDialog() == DialogResult.OK)
			{
				//指定したファイルパスからストリームを生成する
				System.IO.Stream stream = SFD.OpenFile();
				// OpenFile creates or truncates the chosen file; the writer below closes it along
				// with itself.
				if (stream != null)		// ストリームはnullでない場合
				{
					
					// Each element of the data shown goes on its own line, ending with "\n" and
					// not "\r\n": the chart link's output while polling, else the last Read's or
					// poll's data. Before any there is none, and the file stays empty.
					dynamic channels = Chart.GetLinkOutput() ?? linkOutData ?? new object[0];

					// StreamWriter with no encoding argument writes UTF-8 without a byte order
					// mark.
					StreamWriter swWriter = new StreamWriter(stream);
					foreach(var ch in channels)
					{
						swWriter.Write(ch + "\n");
					}
				       
					swWriter.Close();				// IOリソースの開放

				}
			}




		}

		private void AlwaysOnTopToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			var sd = (ToolStripMenuItem)sender;
			// TopMost follows the menu check on every change, in both directions.
			this.TopMost = sd.Checked;                      //常に最前面
		}

		private void NewToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Starts this executable again with no arguments, giving a fresh instance beside this
			// one.
			Process.Start(Assembly.GetExecutingAssembly().Location);
		}

		private void CloneToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// clone is set before Json_save runs, and json1 is read only after it returns.
			clone = true;

			this.Json_save(false, null);

			// InstantClient.exe beside this assembly, as Windows finds it, whatever the working
			// directory; the JSON goes quoted, as one argument, so that text values with ':' or ','
			// arrive unchanged.
			Process.Start(new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "InstantClient.exe"))
				{ Arguments = "\"" + json1.Replace("\"", "\\\"") + "\"" });
		}

		private void Form_InstantClient_Shown(object sender, EventArgs e)
		{
			this.focus_out();
		}

		private void ReloadNamesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Both protocol and default_protocol are reset to the library's default, and the combo
			// is rebuilt from the fresh list.
			protocol_list = FensavanUtils.GetProtocolList();
			protocol = default_protocol = FensavanUtils.GetDefaultProtocol();
			Cb_Protocol.Items.Clear();
			foreach (string protocolName in protocol_list)
			{
				Cb_Protocol.Items.Add(protocolName);
			}
			Cb_Protocol.Text = protocol;

			//server・property再読み込み
			Cb_Reload(AddrHierarchy.protocol, 0, 0);
		}

		private void ShowLinesNumbersInTextModeToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			var sd = (ToolStripMenuItem)sender;
			// Only text mode uses this flag; other draw modes ignore it.
			Chart.DisplayIndexInTextMode = sd.Checked;        //行番号表示
		}

		private void DisplaymodeSet_Click(object sender, EventArgs e)
		{
			var displaymodeMenu = new ToolStripMenuItem[] { darkToolStripMenuItem, whiteToolStripMenuItem,
														userToolStripMenuItem, user2ToolStripMenuItem };
			foreach (var dMenu in displaymodeMenu)
			{
				if (dMenu == sender)
				{
					// Indeterminate still counts as Checked for a ToolStripMenuItem, so the
					// clicked item passes its test below while the other three are unchecked. If
					// the sender is none of the four, all end up unchecked, no branch runs and
					// colormode keeps its value.
					dMenu.CheckState = CheckState.Indeterminate;
				}
				else
				{
					dMenu.CheckState = CheckState.Unchecked;
				}
			}

			if(darkToolStripMenuItem.Checked)
			{
				// colormode records the theme name by itself; the matching method then sets the
				// colours.
				colormode = "Dark";
				DarkDisplay();
			}
			else if (whiteToolStripMenuItem.Checked)
			{
				colormode = "White";
				WhiteDisplay();
			}
			else if(userToolStripMenuItem.Checked)
			{
				colormode = "User1";
				User1Display();
			}
			else if(user2ToolStripMenuItem.Checked)
			{
				colormode = "User2";
				User2Display();
			}
		}

		/// <summary>
		/// Dark and White turn the gradient off and set flat background colours; the two user
		/// themes turn it on with their own start and end colours.
		/// </summary>
		private void DarkDisplay()
		{
			menuStrip1.BackColor = SystemColors.WindowFrame;
			menuStrip1.ForeColor = Color.WhiteSmoke;
			this.ColorGradient = false;
			this.BackColor = ColorTranslator.FromHtml("#2b2b2b");
			Gb_mode.BackColor = SystemColors.WindowFrame;
			GB_postfix.BackColor = SystemColors.WindowFrame;
			GB_postfix.ForeColor = Color.WhiteSmoke;
			this.ForeColor = SystemColors.ButtonHighlight;
			Chart.BackColor = Color.DarkGray;
			fileToolStripMenuItem.ForeColor = SystemColors.Control;
			viewToolStripMenuItem.ForeColor = SystemColors.Control;

			TbL_info.BackColor = Color.DarkGray;
			TbL_info.ForeColor = Color.WhiteSmoke;
			TbL_struct.BackColor = Color.DarkGray;
			TbL_struct.ForeColor = Color.WhiteSmoke;
			Bt_ReadStrCon.ForeColor = Color.Black;
		}
		
		private void WhiteDisplay()
		{
			menuStrip1.BackColor = SystemColors.ControlLight;
			menuStrip1.ForeColor = SystemColors.MenuText;
			this.ColorGradient = false;
			this.BackColor = ColorTranslator.FromHtml("#f5f5f5");
			Gb_mode.BackColor = ColorTranslator.FromHtml("#f5f5f5");
			this.ForeColor = SystemColors.MenuText;
			Chart.BackColor = ColorTranslator.FromHtml("#f5f5f5");
			fileToolStripMenuItem.ForeColor = SystemColors.MenuText;
			viewToolStripMenuItem.ForeColor = SystemColors.MenuText;

			TbL_info.BackColor = ColorTranslator.FromHtml("#f5f5f5");
			TbL_info.ForeColor = SystemColors.MenuText;
			TbL_struct.BackColor = ColorTranslator.FromHtml("#f5f5f5");
			TbL_struct.ForeColor = SystemColors.MenuText;
			Bt_ReadStrCon.ForeColor = Color.Black;
			
			// GB_postfix is made transparent here, where Dark gives it the frame colour.
			GB_postfix.BackColor = Color.Transparent;
			GB_postfix.ForeColor = SystemColors.ControlText;
		}
		private void User1Display()
		{
			menuStrip1.BackColor = Color.LightSkyBlue;
			menuStrip1.ForeColor = Color.Black;
			this.ColorGradient = true;
			this.ColorGradientStartColor = Color.LightBlue;
			this.ColorGradientEndColor = Color.LightGray;
			this.BackColor = Color.LightGray;
			Gb_mode.BackColor = Color.LightGray;
			this.ForeColor = Color.Black;
			Chart.BackColor = Color.Transparent;
			GB_postfix.BackColor = Color.LightGray;
			TbL_info.BackColor = Color.Transparent;
			TbL_info.ForeColor = SystemColors.ControlText;
			TbL_struct.BackColor = Color.Transparent;
			TbL_struct.ForeColor = SystemColors.ControlText;

			GB_postfix.BackColor = Color.LightGray;
			GB_postfix.ForeColor = SystemColors.ControlText;

			fileToolStripMenuItem.ForeColor = SystemColors.ControlText;
			viewToolStripMenuItem.ForeColor = SystemColors.ControlText;
		}
		/// <summary>
		/// Unlike the other themes, this one does not set the file and view menu text colours, so
		/// they keep whatever the previous theme gave them.
		/// </summary>
		private void User2Display()
		{
			menuStrip1.BackColor = Color.YellowGreen;
			menuStrip1.ForeColor = Color.Black;
			this.ColorGradient = true;
			this.ColorGradientStartColor = Color.HotPink;
			this.ColorGradientEndColor = Color.LightYellow;
			this.BackColor = Color.LightYellow;
			Gb_mode.BackColor = Color.AntiqueWhite;
			this.ForeColor = Color.Black;
			Chart.BackColor = Color.Transparent;
			GB_postfix.BackColor = Color.AntiqueWhite;
			TbL_info.BackColor = Color.Transparent;
			TbL_info.ForeColor = SystemColors.ControlText;
			TbL_struct.BackColor = Color.Transparent;
			TbL_struct.ForeColor = SystemColors.ControlText;
		}


		private void ApplicationScaleToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MessageBox.Show("Change scale.", "Application Scale", MessageBoxButtons.YesNoCancel,
							MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
		}

		private void DefaultSettingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("Are you sure you want to save the current settings?", "Confirm Save", MessageBoxButtons.OKCancel,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK)
			{
				this.Create_defaultpropertyfile();
			}
		}

		private void Rb_None_CheckedChanged(object sender, EventArgs e)
		{
			// Each handler stores its value when its CheckedChanged event fires, without reading
			// Checked: none "", CR "\r", LF "\n", CR LF "\r\n".
			this.postfix = "";
		}
		private void Rb_Cr_CheckedChanged(object sender, EventArgs e)
		{
			this.postfix = "\r";
		}
		private void Rb_Lf_CheckedChanged(object sender, EventArgs e)
		{
			this.postfix = "\n";
		}
		private void Rb_LfCr_CheckedChanged(object sender, EventArgs e)
		{
			this.postfix = "\r\n";
		}

		private void ChB_MetaPro_CheckedChanged(object sender, EventArgs e)
		{
			// Both check boxes share one rebuild, always starting from address level 0.
			ChB_StockPro_MetaPro_CheckedChanged(0);
		}

		private void ChB_StockPro_CheckedChanged(object sender, EventArgs e)
		{
			ChB_StockPro_MetaPro_CheckedChanged(0);
		}

		private void ChB_StockPro_MetaPro_CheckedChanged(int addrHi)
		{
			// The flag is set on every call, so the channels to draw are fetched again whatever
			// branch runs.
			needChartDisplayProperties = true;  //グラフで描画するチャンネル取得処理が必要

			if (ChB_StockPro.Checked && ChB_MetaPro.Checked)
			{
				// Both checked: the STOCK list comes first and the META list is appended. Example:
				// 3 STOCK and 2 META names give concatNewIndex 3, a resize to 5, and META names
				// copied into indices 3 and 4.
				property_list = Fensavan.FensavanUtils.GetPropertyList(protocol, context, "STOCK", server, device);
				int concatNewIndex = property_list.Length;
				Array.Resize(ref property_list, property_list.Length + Fensavan.FensavanUtils.GetPropertyList(protocol, context, "META", server, device).Length);
				Fensavan.FensavanUtils.GetPropertyList(protocol, context, "META", server, device).CopyTo(property_list, concatNewIndex);

				
				// The first name in the new list becomes the selected property and the combo's
				// text.
				property = property_list[0];
				//必要な分だけをリストアップ
				Cb_Property.Items.Clear();  // 前回のデータをクリア
				foreach (string prop0 in property_list)
				{
					Cb_Property.Items.Add(prop0);
				}
				Cb_Property.Text = property;
			}
			else if (ChB_MetaPro.Checked && !ChB_StockPro.Checked)
			{
				// META alone keeps only what getNonEmptyList returns from the META list.
				property_list = getNonEmptyList(Fensavan.FensavanUtils.GetPropertyList(protocol, context, "META", server, device));

				property = property_list[0];
				//必要な分だけをリストアップ
				Cb_Property.Items.Clear();  // 前回のデータをクリア
				foreach (string prop0 in property_list)
				{
					Cb_Property.Items.Add(prop0);
				}
				Cb_Property.Text = property;

			}
			else if (!ChB_MetaPro.Checked && ChB_StockPro.Checked)
			{
				// STOCK alone takes the current subsystem's properties first, then appends the
				// STOCK list after them by the same resize-and-copy steps.
				property_list = Fensavan.FensavanUtils.GetPropertyList(protocol, context, subsystem, server, device);
				int concatNewIndex = property_list.Length;
				Array.Resize(ref property_list, property_list.Length + Fensavan.FensavanUtils.GetPropertyList(protocol, context, "STOCK", server, device).Length);
				Fensavan.FensavanUtils.GetPropertyList(protocol, context, "STOCK", server, device).CopyTo(property_list, concatNewIndex);

				property = property_list[0];
				//必要な分だけをリストアップ
				Cb_Property.Items.Clear();  // 前回のデータをクリア
				foreach (string prop0 in property_list)
				{
					Cb_Property.Items.Add(prop0);
				}
				Cb_Property.Text = property;
			}
			else if(!ChB_MetaPro.Checked && !ChB_StockPro.Checked)
			{
				// With neither box checked, the lists are rebuilt by Cb_Reload from the server
				// level, using the level passed in.
				Cb_Reload(AddrHierarchy.server, addrHi, 0);
			}
			
		}
	}




}
