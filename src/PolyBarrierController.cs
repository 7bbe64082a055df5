/*
 * Drives a UI obstacle back and forth between two anchored positions, between two z angles, or in
 * an endless spin, using unscaled time so it keeps going while Time.timeScale is 0. The FnSet
 * methods start a motion and pick the first target, Update advances it each frame, and on reaching
 * a target or running out its timer the matching FnSetChange method flips to the other end.
 */
using UnityEngine;

public class PolyBarrierController : MonoBehaviour {

    RectTransform selfTrans;

    bool IsRotation;
    float AngularSpeed;
    int AngleDir;
    float MaxAngle;
    float MinAngle;
    float RotateTimer;
    float EndAngle;
    bool IsRotateAll;

    bool IsMove;
    Vector2 Direction;
    float Speed;
    Vector2 AnchorPos1;
    Vector2 AnchorPos2;
    Vector2 EndPos;
    float MoveTimer;

    /// <summary>
    /// Equal maxAngle and minAngle means endless spin: EndAngle then always equals MinAngle, so
    /// AngleDir is -1 and no turning point is checked.
    /// </summary>
    public void FnSetRotation(Vector2 pivot,float maxAngle, float minAngle, float angleSpeed)
    {
        IsRotation = true;
        AngularSpeed = angleSpeed;
        MaxAngle = maxAngle;
        MinAngle = minAngle;
        IsRotateAll = maxAngle == minAngle;
        gameObject.GetComponent<RectTransform>().pivot = pivot;
        FnSetChangeRotate();
    }
    void FnSetChangeRotate()
    {
        // EndAngle starts at 0, so the first target is MaxAngle unless MaxAngle is 0. Example: z
        // 0, MaxAngle 30, speed 60 gives direction +1 and a 0.5 s timer.
        EndAngle = EndAngle == MaxAngle ? MinAngle : MaxAngle;
        AngleDir = EndAngle == MinAngle ? -1 : 1;
        RotateTimer = Mathf.Abs((gameObject.GetComponent<RectTransform>().localEulerAngles.z - EndAngle)/AngularSpeed);
    }

    public void FnSetMove(Vector2 ap1,Vector2 ap2,float speed)
    {
        IsMove = true;
        // EndPos takes the old AnchorPos1 before it is overwritten, so on a first call it is zero
        // and the first target is ap2 unless ap2 is zero.
        EndPos = AnchorPos1;
        AnchorPos1 = ap1;
        AnchorPos2 = ap2;
        Speed = speed;
        FnSetChangeMove();
    }
    void FnSetChangeMove()
    {
        EndPos = EndPos == AnchorPos2 ? AnchorPos1 : AnchorPos2;
        Direction = (EndPos - gameObject.GetComponent<RectTransform>().anchoredPosition);
        // Travel time for the leg, e.g. 100 units at speed 50 gives 2 s; Update snaps to the
        // target when it runs out.
        MoveTimer = Direction.magnitude / Speed;
        Direction = Direction.normalized;
    }

    // Use this for initialization
    void Start () {
        selfTrans = gameObject.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update () {
		if(IsMove)
        {
            selfTrans.anchoredPosition += (Speed * Time.unscaledDeltaTime * Direction);
            MoveTimer -= Time.unscaledDeltaTime;
            // Within about 0.03 units (0.001 squared distance) or once the timer expires, the
            // position snaps to the target and the next leg starts.
            if ((selfTrans.anchoredPosition - EndPos).sqrMagnitude <= 0.001f || MoveTimer <= 0)
            {
                selfTrans.anchoredPosition = EndPos;
                FnSetChangeMove();
            }
        }

        if(IsRotation)
        {
            selfTrans.localEulerAngles += new Vector3(0, 0, AngularSpeed * Time.unscaledDeltaTime * AngleDir);
            if(!IsRotateAll)
            {
                RotateTimer -= Time.unscaledDeltaTime;
                if (Mathf.Abs(selfTrans.localEulerAngles.z - EndAngle) <= 0.5f || RotateTimer <= 0)
                {
                    selfTrans.localEulerAngles = new Vector3(0, 0, EndAngle);
                    FnSetChangeRotate();
                }
            }
        }

    }
}
