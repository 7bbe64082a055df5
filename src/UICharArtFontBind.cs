/*
 * Builds a word from letter templates. For each character of the lowercased text it clones the
 * child named after that character and places the clones left to right. It then shifts them all by
 * half the total width so the row is centred on the parent's origin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN.Extension;

public class UICharArtFontBind : MonoBehaviour
{
    private float delta;
    public void FnShowArtFont(string spell)
    {
        //创建
        //解析
        //遍历创建已经存储好的字母，创建，赋值，判断

        //获取所有字母，计算全局长度

        //ToLower 转换为小字符串

        spell = spell.ToLower();

        //如果落点0则是居中，需要计算偏移
        var offset = 0f;
        var totalWidth = 0f;
        var rectList = new List<RectTransform>();
        for (var index = 0; index < spell.Length; index++)
        {
            var item = spell[index];
            var tran = transform.Find(item.ToString());
            if (tran == null)
            {
                // A missing letter is logged and skipped, adding neither a clone nor any width.
                Debug.LogError("无法查找字母对应对象 - " + item);
                continue;
            }

            var go = GameObject.Instantiate(tran.gameObject, transform);
            var rTran = go.GetComponent<RectTransform>();
            rectList.Add(rTran);
            rTran.SetActive(true);
            rTran.anchoredPosition = new Vector2(offset, rTran.anchoredPosition.y);

            // The gap delta is added to the running offset but not to totalWidth; e.g. widths 20
            // and 30 with delta 0 give x = 0 and 20, and after the 25-unit shift, -25 and -5.
            offset += rTran.sizeDelta.x + delta;
            totalWidth += rTran.sizeDelta.x;
        }

        totalWidth /= 2;
        for (var index = 0; index < rectList.Count; index++)
        {
            var item = rectList[index];
            item.anchoredPosition -= new Vector2(totalWidth, 0);
        }
    }
}
