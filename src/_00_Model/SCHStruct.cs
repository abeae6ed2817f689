/*
 * Lists of schematic paths and names, a count SCHnub starting at zero, and text for the current
 * schematic and component.
 */
using System.Collections.Generic;

namespace _00_Model
{
    /// <summary>
    /// 原理图数据
    /// </summary>
    public class SCHStruct
    {
        public List<string> SCHPath = new List<string>();
        public List<string> SCHName = new List<string>();
        public int SCHnub = 0;
        public string CurrentSCHName = "";
        public string SCHComponentName = "";
        public string SCHComponentType = "";
    }
}
