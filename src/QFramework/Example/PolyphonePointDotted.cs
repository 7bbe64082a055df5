/*
 * Holds data for a moving demonstration object. Point pairs a Rigidbody2D with its RectTransform
 * and a move time, and PolyphoneDottedUIData passes a rigidbody and a direction to a panel.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using QFramework;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace QFramework.Example
{
    public class Point
    {
        public RectTransform selfRect;
        public Rigidbody2D Rigid;
        public float MoveTime;

        public Point(Rigidbody2D rigid)
        {
            selfRect = rigid.GetComponent<RectTransform>();
            Rigid = rigid;
        }
    }
    public class PolyphoneDottedUIData : UIPanelData
    {
        public Rigidbody2D DemonstrateObject;
        public Vector2 Dir;
    }
}
