/*
 * Describes where one area sits in a grid by starting column and row, how many columns and rows it
 * spans, and whether it is shown. All five values are set once in the constructor and cannot
 * change afterwards. Equality compares all five fields, and the hash is built from the same fields
 * so equal definitions hash alike.
 */
namespace V5Lite.Layout
{
    /// <summary>
    /// レイアウト定義クラス
    /// </summary>
    public class Definition
    {
        /// <summary>
        /// カラムID
        /// </summary>
        public int Column { get; private set; }

        /// <summary>
        /// カラムのスパン
        /// </summary>
        public int ColumnSpan { get; private set; }

        /// <summary>
        /// 行番号
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// 行のスパン
        /// </summary>
        public int RowSpan { get; private set; }

        /// <summary>
        /// 表示可否のフラグ（true:表示、false:非表示）
        /// </summary>
        public bool Visible { get; private set; }

        public Definition( int column, int columnSpan, int row, int rowSpan, bool visibility )
        {
            Column = column;
            ColumnSpan = columnSpan;
            Row = row;
            RowSpan = rowSpan;
            Visible = visibility;
            return;
        }

        public override bool Equals(object obj)
        {
            if( obj == null || this.GetType() != obj.GetType() )
            {
                return false;
            }

            Definition target = obj as Definition;
            if( target == null )
            {
                return false;
            }

            return Equals( target );
        }

        public bool Equals( Definition def )
        {
            if( def == null )
            {
                return false;
            }

            return ( ( Column == def.Column )
                        && ( ColumnSpan == def.ColumnSpan )
                        && ( Row == def.Row )
                        && ( RowSpan == def.RowSpan )
                        && ( Visible == def.Visible ) );
        }

        public override int GetHashCode()
        {
            // For column 1, span 2, row 0, span 1 and visible, the hash is (1^2)+(0^1)+1 = 3+1+1 =
            // 5. Different definitions can share a hash: column 2 with span 1 also gives 3 for the
            // first term.
            return ( Column ^ ColumnSpan ) + ( Row ^ RowSpan ) + ( Visible ? 1 : 0 );
        }
    }
}
