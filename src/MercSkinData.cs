/*
 * A RoleSkinData for a mercenary: the constructor fixes RoleType to Merc, and CreateData links the
 * skin to that mercenary's archive.
 */
using UnityEngine;
using System;
using SimpleJSON;

// 佣兵皮肤
[Serializable]
public class MercSkinData : RoleSkinData
{
    #region 公开属性

    #endregion

    #region ==============构造相关==============
    public MercSkinData() 
    {
        RoleType = RoundRoleType.Merc;
    }
    #endregion

    #region ==============初始化相关==============

    #endregion

    #region ==============外部接口==============
    public MercDataArchive MercArchive { get; set; }

    /// <summary>
    /// Stores a reference to the archive passed in; later changes to that archive show through
    /// MercArchive.
    /// </summary>
    public void CreateData(MercDataArchive archiveData)
    {
        MercArchive = archiveData;
    }

    public override string ToString()
    {
        string report = "ID=" + ID + " RoleType=" + RoleType + MercArchive.ToString();
        return report;
    }
    #endregion

}
