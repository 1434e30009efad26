using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace Colposcopy
{
    /// <summary>
    /// A combo box cell for a column whose items come from a DataTable through DisplayMember and
    /// ValueMember. Mono's DataGridViewComboBoxCell ignores those two members: it draws the bound
    /// value itself and commits the picked item's text as the value. This cell maps the value to its
    /// text when drawn and the picked text back to its value when committed, as .NET's cell does.
    /// </summary>
    public class LookupComboBoxCell : DataGridViewComboBoxCell
    {
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            DataRow item = find(ValueMember, value);
            return item != null ? item[DisplayMember]
                : base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            DataRow item = find(DisplayMember, formattedValue);
            return item != null ? item[ValueMember]
                : base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        private DataRow find(string member, object value)
        {
            DataTable items = DataSource as DataTable;
            if (items == null || value == null || string.IsNullOrEmpty(member))
                return null;
            foreach (DataRow item in items.Rows)
                if (item[member].ToString() == value.ToString())
                    return item;
            return null;
        }
    }
}
