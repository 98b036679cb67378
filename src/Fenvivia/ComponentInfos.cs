using System;

namespace Fenvivia
{
    /// <summary>
    /// 元件版本資訊:NAME,VERSION,LEVEL 以 | 分隔;LEVEL 0=已是最新,1=有新版,2=版本過舊無法登入
    /// </summary>
    public class ComponentInfos
    {
        /// <summary>
        /// 是否顯示更新視窗
        /// </summary>
        public bool IsShowDialog { get; private set; }
        /// <summary>
        /// 版本檢查是否通過
        /// </summary>
        public bool VerCheckIsPass { get; private set; } = true;
        /// <summary>
        /// 呼叫更新元件的參數
        /// </summary>
        public string CallArgs { get; private set; } = string.Empty;

        /// <summary>
        /// 設定元件版本資訊
        /// </summary>
        /// <param name="infos">元件版本資訊</param>
        public void setComponetInfo(string infos)
        {
            // CallArgs keeps the whole string, including entries skipped below.
            CallArgs = infos;
            foreach (string info in infos.Split('|'))
            {
                string[] fields = info.Split(',');
                int level;
                // Entries are skipped if they have fewer than three fields, a name outside
                // enuComponentName, or a non-numeric level. A level outside 1 and 2 counts as up
                // to date.
                if (fields.Length < 3 || !Enum.IsDefined(typeof(enuComponentName), fields[0].Trim()) || !int.TryParse(fields[2], out level))
                {
                    continue;
                }
                // The flags only accumulate. "MC,8.0,2|BK,1.3,1" shows the dialog and fails,
                // because one level-2 entry is enough.
                IsShowDialog |= level == 1 || level == 2;
                VerCheckIsPass &= level != 2;
            }
        }//setComponetInfo(string infos) end
    }//class ComponentInfos end
}//namespace Fenvivia end
