/*
 * A container item that carries the items on its ContainerSurface through layer-order changes and
 * can play a short shake along its own rotation. IsFullAnimation starts the shake, and Update
 * moves the container each frame until it is put back at the start position. Picking the container
 * up cancels the shake.
 */
using UnityEngine;

public class DraggableContainer : DraggableItem {

    private bool isShaking;
    private float shakeTimer;

    private Vector3 shakeStartPos;
    private Vector3 lastShakePos;
    private Vector3 shakeDir;

    public override bool BeforeDragStarted(Vector2 position)
    {
        // Stops the shake so Update no longer moves the container during a drag.
        isShaking = false;
        return true;
    }

	public override void SetOrderInLayer (int order)
	{
        sprite.sortingOrder = order;

        if(gameObject.GetComponent<ContainerSurface>() != null) {

            if(gameObject.GetComponent<ContainerSurface>().BackSide != null) {
                gameObject.GetComponent<ContainerSurface>().BackSide.sortingOrder = order;
            }

            // Every item on the surface gets the container's own order.
            foreach (GeneralItem generalItem in gameObject.GetComponent<ContainerSurface>().ItemsOnSurface) {
                generalItem.SetOrderInLayer(order);
            }
        }

        if(GetWaterLine() != null) {
            GetWaterLine().GetComponent<SpriteRenderer>().sortingOrder = order + 1;
        }

	}

    public void IsFullAnimation() {
        if(IsBeingDragged) {
            return;
        }

        if(isShaking) {
            Debug.Log("Already shaking!");
            return;
        }

        isShaking = true;
        shakeStartPos = transform.localPosition;
        lastShakePos = shakeStartPos;
        shakeTimer = 0;

        // The shake direction is the local x axis turned by the z angle, so 90° shakes along y.
        float angle = transform.localEulerAngles.z * Mathf.Deg2Rad;
        shakeDir.x = Mathf.Cos(angle);
        shakeDir.y = Mathf.Sin(angle);
        shakeDir.Normalize();
    }

    public override void Update() {
        base.Update();

        if(isShaking) {
            // The timer runs at 2.5 times real time, so the 0.5 limit ends the shake after 0.2 s.
            // PingPong moves out to 0.2 and back by a timer of 0.4, then out to 0.1 before the
            // end.
            shakeTimer += Time.deltaTime * 2.5f; // scaling to get reasonable pingpong period

            if(shakeTimer > 0.5f) {
                isShaking = false;
                transform.localPosition = shakeStartPos;
            } else {
                float shakeAmount = Mathf.PingPong(shakeTimer, 0.2f);
                
                lastShakePos = shakeStartPos;
                lastShakePos += shakeDir * shakeAmount;

                transform.localPosition = lastShakePos;
            }
        }
    }
}
