/*
 * Holds UI message id constants; Int_MainUIStar equals the starting Const.TaskType value of 3000.
 */
using UnityEngine;

public class UIMsgID
{
    //UI界面MsgID
    public const int Int_MainUIStar = 3000;

   
}
