/*
 * Lets the player flick rigidbodies on layers 14 or 28 with one finger whenever SelectTool has no
 * current tool. On touch-down a ray picks an object and unfreezes its rigidbody. On every later
 * frame, while that object is a child of this transform, it is pushed along the finger's screen
 * motion converted to a world direction. Any touch count other than one clears the pick for the
 * next touch.
 */
using UnityEngine;

public class Throw : MonoBehaviour
{
    private const float ForceVal = 600;
    private Ray ray;
    private RaycastHit hit;
    private Vector3 oldPos;
    private int throwLayer;
    private bool canMovByFinger;
    private GameObject hitGO;
    private bool findNewGO;

    private void Start()
    {
        canMovByFinger = false;
        findNewGO = true;
        if (SelectTool.Instance != null)
        {
            canMovByFinger = SelectTool.Instance.curTool == null;
        }
        throwLayer = (1 << 14) | (1 << 28);
    }

    private void Update()
    {
        if (SelectTool.Instance != null)
        {
            canMovByFinger = SelectTool.Instance.curTool == null;
        }
        else
        {
            canMovByFinger = false;
        }
        if (!canMovByFinger)
        {
            return;
        }

        if (Input.touchCount == 1)
        {
            Vector3 curPos = Input.GetTouch(0).position;
            if (findNewGO)
            {
                ray = Camera.mainCamera.ScreenPointToRay(curPos);
                if (Physics.Raycast(ray, out hit, 100, throwLayer))
                {
                    hitGO = hit.transform.gameObject;
                    // oldPos equals curPos on the frame of the pick, so the first push is zero.
                    oldPos = curPos;
                    if (OperationCamMov.Instance != null)
                    {
                        OperationCamMov.Instance.LockFinger();
                    }
                    if (hitGO.rigidbody != null)
                    {
                        hitGO.rigidbody.isKinematic = false;
                        hitGO.rigidbody.drag = 0;
                    }
                    findNewGO = false;
                }
            }
            if (hitGO != null && hitGO.transform.parent == this.transform && hitGO.rigidbody != null)
            {
                // The force is a unit direction times 600, so its size does not depend on how fast
                // the finger moves.
                hit.rigidbody.AddForce(ExchangeScreenMov2World(curPos, oldPos) * ForceVal);
            }
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                // The camera finger lock is lifted only when the camera is not in its isIn state
                // and curLevelIndex is not negative.
                if (OperationCamMov.Instance != null && !OperationCamMov.Instance.isIn && DataManager.Instance.curLevelIndex >= 0)
                {
                    OperationCamMov.Instance.UnlockFinger();
                }
            }
            oldPos = curPos;
        }
        else
        {
            if (OperationCamMov.Instance != null && !OperationCamMov.Instance.isIn && DataManager.Instance.curLevelIndex >= 0)
            {
                OperationCamMov.Instance.UnlockFinger();
            }
            findNewGO = true;
            hitGO = null;
        }
    }

    private Vector3 ExchangeScreenMov2World(Vector3 curScreenPos, Vector3 oldScreenPos)
    {
        Vector3 screenMov = curScreenPos - oldScreenPos;
        Transform camTrans = Camera.mainCamera.transform;
        // Screen x and y map to camera right and up, and the length of the delta pulls toward the
        // camera. A move of (3, 4) gives right*3 + up*4 - forward*5 before normalizing, and no
        // motion gives a zero vector.
        return (camTrans.right * screenMov.x + camTrans.up * screenMov.y - camTrans.forward * screenMov.magnitude).normalized;
    }
}
