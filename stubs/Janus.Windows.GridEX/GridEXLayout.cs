// Stand-in for the vendor's GridEXLayout: holds a LayoutString and reads it into a table of columns.
//
// Accepted LayoutString shape (element names are case-sensitive; anything else is ignored):
//   <GridEXLayoutData>
//     <RootTable>
//       <Caption>code_table</Caption>  <Key>code_table</Key>       (optional)
//       <Columns Collection="true">                                 (optional: no columns = built from the data)
//         <Column0 ID="user_code">                                  (any element name; ID = key when <Key> is absent)
//           <Key>user_code</Key>                  key used by lib.ui (lower-case data column name)
//           <DataMember>user_code</DataMember>    bound data column (defaults to Key)
//           <Caption>User</Caption>               header text (defaults to Key)
//           <Position>0</Position>                display order (defaults to the element's order)
//           <Width>109</Width>                    pixels (default 100)
//           <Visible>False</Visible>              True | False (default True)
//           <EditType>CalendarCombo</EditType>    NoEdit | TextBox | CalendarCombo | CheckBox | Combo | DropDownList |
//                                                 MultiColumnCombo | MultiColumnDropDown
//           <ColumnType>CheckBox</ColumnType>     Text | CheckBox | Link | Image
//           <ButtonStyle>EllipsisButton</ButtonStyle>   NoButton | EllipsisButton
//           <CheckBoxTrueValue>Y</CheckBoxTrueValue> <CheckBoxFalseValue>N</CheckBoxFalseValue>   (strings)
//           <FormatString>d</FormatString>        .NET format string for the shown value
//           <NullText>(All)</NullText>  <AllowSize>  <Selectable>   (as above)
//         </Column0>
//       </Columns>
//       <SortKeys Collection="true"><SortKey0><ColIndex>1</ColIndex><SortOrder>Descending</SortOrder></SortKey0></SortKeys>
//     </RootTable>
//     <AllowEdit>False</AllowEdit> <AllowAddNew>..</AllowAddNew> <AllowDelete>..</AllowDelete>   True | False
//     <FormatStyles/> <GroupByBoxVisible/> <HideSelection/> <WatermarkImage/> ...   ignored
//   </GridEXLayoutData>
using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml;

namespace Janus.Windows.GridEX
{
	public class GridEXLayout
	{
		public string LayoutString { get; set; }

		/// <summary>Reads the layout's columns and sort keys into a_table; applies grid-level flags to a_target.</summary>
		internal void apply(GridEXTable a_table, object a_target)
		{
			if (string.IsNullOrEmpty(LayoutString)) return;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(LayoutString);
			XmlElement root = doc.DocumentElement;
			XmlElement table = root["RootTable"];
			foreach (XmlNode n in root.ChildNodes)
				if (n is XmlElement && n.Name.StartsWith("Allow")) setProperty(a_target, n.Name, n.InnerText);
			if (table == null) return;
			if (table["Key"] != null) a_table.Key = table["Key"].InnerText;
			if (table["Caption"] != null) a_table.Caption = table["Caption"].InnerText;
			XmlElement cols = table["Columns"];
			if (cols != null)
			{
				foreach (XmlNode n in cols.ChildNodes)
				{
					XmlElement e = n as XmlElement;
					if (e == null) continue;
					GridEXColumn c = new GridEXColumn();
					if (e.HasAttribute("ID")) c.Key = e.GetAttribute("ID");
					foreach (XmlNode p in e.ChildNodes)
						if (p is XmlElement) setProperty(c, p.Name, p.InnerText);
					a_table.Columns.Add(c);
				}
			}
			XmlElement keys = table["SortKeys"];
			if (keys != null)
			{
				foreach (XmlNode n in keys.ChildNodes)
				{
					XmlElement k = n as XmlElement;
					if (k == null || k["ColIndex"] == null) continue;
					int i = int.Parse(k["ColIndex"].InnerText);
					if (i < 0 || i >= a_table.Columns.Count) continue;
					SortOrder o = k["SortOrder"] != null && k["SortOrder"].InnerText == "Descending" ? SortOrder.Descending : SortOrder.Ascending;
					a_table.SortKeys.Add(new GridEXSortKey(a_table.Columns[i], o));
				}
			}
		}

		private static void setProperty(object a_target, string a_name, string a_text)
		{
			try
			{
				PropertyInfo p = a_target.GetType().GetProperty(a_name, BindingFlags.Public | BindingFlags.Instance);
				if (p == null || !p.CanWrite) return;
				Type t = p.PropertyType;
				object v;
				if (t == typeof(object) || t == typeof(string)) v = a_text;
				else if (t.IsEnum) v = Enum.Parse(t, a_text);
				else v = TypeDescriptor.GetConverter(t).ConvertFromInvariantString(a_text);
				p.SetValue(a_target, v, null);
			}
			catch (Exception)
			{
				// a value or name the stand-in cannot read (e.g. a vendor-only enum member) keeps the default
			}
		}
	}
}
