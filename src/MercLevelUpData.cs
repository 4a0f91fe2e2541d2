/*
 * Plain holder for a mercenary level-up cost summary: owned and spent amounts for three items,
 * total experience and coin cost. It has no parsing; callers fill the properties and ToString
 * formats them for logs.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class MercLevelUpData
{
    #region 公开属性
    public int HasAmount1 { get; set; }
    public int HasAmount2 { get; set; }
    public int HasAmount3 { get; set; }

    public int CostAmount1 { get; set; }
    public int CostAmount2 { get; set; }
    public int CostAmount3 { get; set; }
    public int CostTotalExp { get; set; }

    public int CostLevelUpCoin { get; set; }
    #endregion

    public MercLevelUpData()
    {
    }

    public override string ToString()
    {
        string report = "HasAmount1=" + HasAmount1 + " HasAmount2=" + HasAmount2 + " HasAmount3=" + HasAmount3 + " CostAmount1=" + CostAmount1 + " CostAmount2=" + CostAmount2 + " CostAmount3=" + CostAmount3 + " CostTotalExp=" + CostTotalExp + " CostLevelUpCoin=" + CostLevelUpCoin;
        return report;
    }
}
