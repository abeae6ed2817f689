/*
 * Helper routines over DataTables that the caller passes in; no state is kept between calls. They
 * strip rows whose cells are all blank, locate a row by its first two columns, and collect values
 * from one column into lists or tallies. They also filter a table through a DataView row filter.
 * DiffTable, Diff2Table and Diff3Table compare each row only with the last distinct value seen.
 * They therefore collapse consecutive repeats rather than all repeats, which suits a table already
 * sorted on the compared column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using _00_Model;
using _01_DAL;

namespace _02_BLL
{
    /// <summary>
    ///  tablecommon类 将dataset 转化为DataGridView类表格
    /// </summary>
    public class Common_TableDeal
    {
        /// <summary>
        /// 删除空行列
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable removeEmpty(DataTable dt)
        {
            // Matching rows are collected first and removed afterwards, because removing inside
            // the index loop would shift later rows down and skip one.
            List<DataRow> removelist = new List<DataRow>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                bool IsNull = true;
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // DBNull.ToString() is empty and whitespace is trimmed, so null and
                    // whitespace-only cells both count as blank.
                    if (!string.IsNullOrEmpty(dt.Rows[i][j].ToString().Trim()))
                    {
                        IsNull = false;
                    }
                }

                if (IsNull)
                {
                    removelist.Add(dt.Rows[i]);
                }
            }
            for (int i = 0; i < removelist.Count; i++)
            {
                dt.Rows.Remove(removelist[i]);
            }
            // The same table instance is changed in place and then returned.
            return dt;
        }

        /// <summary>
        /// 查找两个浮点数具体行
        /// </summary>
        /// <param name="Case1"></param>
        /// <param name="Case2"></param>
        /// <param name="DstTable"></param>
        /// <returns></returns>
        public int TableIndex(string Case1, string Case2, DataTable DstTable)
        {
            // Stays -1 when no row matches. With several matches the first one wins.
            int k = -1;
            for (int g = 0; g <= DstTable.Rows.Count - 1; g++)
            {
                // Plain string equality on the cell text, so "1.0" does not match "1".
                if (DstTable.Rows[g][0].ToString() == Case1 && DstTable.Rows[g][1].ToString() == Case2)
                {
                    k = g;
                    break;
                }
            }
            return k;
        }

        /// <summary>
        /// 去除相同重复
        /// </summary>
        /// <param name="dtExcel"></param>
        /// <param name="lt1"></param>
        /// <param name="lt2"></param>
        public void DiffTable(DataTable dtExcel, ref List<string> lt1, ref List<string> lt2)
        {
            // Starts as "", so if the first rows have an empty column 1 they are not recorded.
            // Column 1 values A,A,B,A add A,B,A to lt1 and the matching column 2 values to lt2.
            string PointTemp = "";
            for (int g = 0; g <= dtExcel.Rows.Count - 1; g++)
            {
                if (PointTemp != dtExcel.Rows[g][1].ToString())
                {
                    PointTemp = dtExcel.Rows[g][1].ToString();
                    lt1.Add(dtExcel.Rows[g][1].ToString());
                    lt2.Add(dtExcel.Rows[g][2].ToString());
                }
            }
        }

        public void Diff2Table(DataTable dtExcel, ref List<string> lt1, int SearchIndex, int SaveIndex)
        {
            // Starts as "11", so leading rows whose search column is exactly "11" are skipped. An
            // empty search value records "其他" instead of the save column.
            string PointTemp = "11";
            for (int g = 0; g <= dtExcel.Rows.Count - 1; g++)
            {
                if (PointTemp != dtExcel.Rows[g][SearchIndex].ToString())
                {
                    PointTemp = dtExcel.Rows[g][SearchIndex].ToString();

                    if (PointTemp == "")
                        lt1.Add("其他");
                    else
                        lt1.Add(dtExcel.Rows[g][SaveIndex].ToString());
                }
            }
        }
        public void Diff3Table(DataTable dtExcel, ref List<string> lt1, int SearchIndex, int SaveIndex)
        {
            // lt1 must already hold at least four integer strings. A increments lt1[0], D lt1[1],
            // F lt1[2] and anything else lt1[3]. Each change of value counts once, so A,A,F adds 1
            // to lt1[0] and 1 to lt1[2].
            string PointTemp = "11";
            for (int g = 0; g <= dtExcel.Rows.Count - 1; g++)
            {
                if (PointTemp != dtExcel.Rows[g][SearchIndex].ToString())
                {
                    PointTemp = dtExcel.Rows[g][SearchIndex].ToString();

                    if (PointTemp == "A")
                        lt1[0] = (Convert.ToInt32(lt1[0]) + 1).ToString();
                    else if (PointTemp == "F")
                        lt1[2] = (Convert.ToInt32(lt1[2]) + 1).ToString();
                    else if (PointTemp == "D")
                        lt1[1] = (Convert.ToInt32(lt1[1]) + 1).ToString();
                    else
                        lt1[3] = (Convert.ToInt32(lt1[3]) + 1).ToString();

                }
            }
        }

        /// <summary>
        /// 将表中数据筛选，将符合要求的内容呈现出来
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="SQL"></param>
        /// <param name="rDR"></param>
        /// <returns></returns>
        public bool SerachTabel(DataTable dt, string SQL, ref DataRow rDR)
        {

            DataTable NotesTable = dt;
            // 另建视图筛选，调用方表的 DefaultView 不受影响
            NotesTable = new DataView(NotesTable, SQL, NotesTable.DefaultView.Sort, DataViewRowState.CurrentRows).ToTable();
            // Only the first filtered row is copied, and every value is stored as text. With no
            // match, Rows[0] throws and false is returned. false also comes back if rDR has fewer
            // columns than dt, after the earlier cells have already been written.
            try
            {
                for (int i = 0; i <= NotesTable.Columns.Count - 1; i++)
                {
                    rDR[i] = NotesTable.Rows[0][i].ToString();
                }

            }
            catch
            {
                return false;
            }
            return true;
        }
        public void IndexTabel(DataTable source, ref DataTable dst, string SQL)
        {

            // dst is replaced by a new table built from the filtered view; the table object the
            // caller passed in is not touched. The sort comes from source's default view.
            dst = new DataView(source, SQL, source.DefaultView.Sort, DataViewRowState.CurrentRows).ToTable();
        }

    }
}
