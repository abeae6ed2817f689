namespace _00_Model
{
    /// <summary>
    /// 机器序列号：SerialId 为 SN.xml 中存储的，SerialCheckId 为本机计算的
    /// </summary>
    public class SerialCheck
    {
        public string SerialId = "";
        public string SerialCheckId = "";
    }
}
