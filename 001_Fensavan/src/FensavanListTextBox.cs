/*
 * Supplies style-list versions of the list item editor and its converter, which differ from their
 * bases only in setting isStyleList. StyleList pairs an editor value with its parseable string and
 * a list of colours.
 */
using System.Windows.Forms;
using System.Drawing;
using FensavanTransport;
using System.Collections.Generic;

namespace Fensavan{
	public class StylesEditorConverter : ListItemEditorConverter{
	
		public StylesEditorConverter():base(){
			isStyleList = true;
		}

	}

	public class StylesEditor: ListItemEditor{
		
		public StylesEditor():base()
		{
			isStyleList = true;
		}

		public StylesEditor(string value):base()
		{
			valuesString = value;
			isStyleList = true;
		}

	}//class StylesEditor

	internal class StyleList{

		public StyleList(string listString, ListItemEditorValue value):base(){
			editorValue = value;
			parseableString = listString;
		}

		public StyleList(ListItemEditorValue value):base(){
			editorValue = value;
			// A null value leaves parseableString empty.
			parseableString = value != null?value.ToString() : "";
		}

		public StyleList(){}

		public ListItemEditorValue editorValue;
		public string parseableString = "";
		public List<Color> colorList = new List<Color>();

	}//class StyleList()
}//namespace
