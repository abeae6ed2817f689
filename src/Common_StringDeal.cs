/*
 * Converts between a flat text form of a grid and DataTable or List rows: rows are separated by
 * '$' and the cells within a row by '@'. StringDeal_2D parses such text into new rows of a table
 * the caller supplies. The two ToString methods append a table or a list to the caller's string in
 * the same form. Text from StringDeal_2DtoString parses back cell for cell only while no cell
 * itself contains '$' or '@'.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using _00_Model;
using _01_DAL;

namespace _02_BLL
{
    public class Common_StringDeal
    {
        /// <summary>
        /// 将字符串分解为二维数组
        /// </summary>
        public void StringDeal_2D(ref DataTable DtTemp, string StrTemp)
        {
            // Only the exact empty string is skipped. Any other text, even a lone "$", produces
            // rows.
            if (StrTemp != "")
            {
                string[] StrTemp2 = StrTemp.Split('$');
                for (int f = 0; f <= StrTemp2.Length - 1; f++)
                {
                    // Every '$' segment becomes a row, including empty ones. "x$$y" adds three
                    // rows, and a trailing '$' adds a final row whose first cell is "".
                    string[] StrTemp3 = StrTemp2[f].Split('@');
                    DataRow dr2 = DtTemp.NewRow();
                    for (int g = 0; g <= StrTemp3.Length - 1; g++)
                    {
                        try
                        {
                            // A cell index past the table's column count throws here and the empty
                            // catch drops that cell. "a@b@c" into a two-column table keeps only a
                            // and b. A segment with fewer cells leaves the remaining columns at
                            // their defaults.
                            dr2[g] = StrTemp3[g];
                        }
                        catch
                        {
                        }
                    }
                    DtTemp.Rows.Add(dr2);
                }
            }
        }
        /// <summary>
        /// m_dgv表格转化为dgvContext
        /// </summary>
        public void StringDeal_2DtoString(DataTable DtTemp, ref string StrTemp)
        {
            // The result is appended to whatever StrTemp already holds, with no separator before
            // the first row. Rows (1,2) and (3,4) in an empty string give "1@2$3@4". DBNull cells
            // concatenate as empty text.
            for (int a = 0; a <= DtTemp.Rows.Count - 1; a++)
            {
                string StrTemp2 = "";
                for (int b = 0; b <= DtTemp.Columns.Count - 1; b++)
                {
                    if (b == DtTemp.Columns.Count - 1)
                    {
                        StrTemp2 = StrTemp2 + DtTemp.Rows[a][b];
                    }
                    else
                    {
                        StrTemp2 = StrTemp2 + DtTemp.Rows[a][b] + "@";
                    }
                }
                // '$' goes only between rows, so an empty table leaves StrTemp unchanged.
                if (a == DtTemp.Rows.Count - 1)
                {
                    StrTemp = StrTemp + StrTemp2;
                }
                else
                {
                    StrTemp = StrTemp + StrTemp2 + "$";
                }
            }
        }

        /// <summary>
        /// List表格转化为dgvContext
        /// </summary>
        public void StringDeal_1DtoString(List<string> DtTemp, ref string StrTemp)
        {
            // Same appending rule for a list: ["a","b"] gives "a$b", and an empty list adds
            // nothing.
            for (int a = 0; a <= DtTemp.Count - 1; a++)
            {
                string StrTemp2 = DtTemp[a];
                if (a == DtTemp.Count - 1)
                {
                    StrTemp = StrTemp + StrTemp2;
                }
                else
                {
                    StrTemp = StrTemp + StrTemp2 + "$";
                }

            }
        }
    }
}
