/*
 * A constrained fridge door that eases back to its start position after release. Each release
 * starts a 1.3 s ease-in-sine tween after a 0.2 s delay. A new drag start or move kills any tween
 * still running, so the finger alone positions the door.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class DraggableFridgeDoor : DraggableConstrained, IInputReceiver {

    private Tweener returnAnim;

    public override void Start()
    {
        base.Start();
    }

    public override void DragStarted(Vector2 position, int fingerId)
    {
        // These checks repeat the base guards so that another finger's touch does not cancel the
        // return tween.
        if(currentFingerId != -1) {
            return;
        }

        if(returnAnim != null) {
            returnAnim.Kill();
        }

        base.DragStarted(position, fingerId);
    }

    public override void DragMoved(Vector2 position, float deltaTime, int fingerId)
    {
        if(fingerId != currentFingerId) {
            return;
        }

        if(returnAnim != null) {
            returnAnim.Kill();
        }

        base.DragMoved(position, deltaTime, fingerId);
    }

    public override void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId)
    {
        if(fingerId != currentFingerId) {
            return;
        }

        if(returnAnim != null) {
            returnAnim.Kill();
        }

        // Returns to the start x and y with z set to 0. The tween is created before base.DragEnded
        // clears the finger id.
        returnAnim = HOTween.To(transform, 1.3f, new TweenParms().Prop("position", new Vector3(startPos.x, startPos.y, 0))
                          .Ease(EaseType.EaseInSine)
                          .Delay(0.2f));

        base.DragEnded(position, startPosition, deltaTime, fingerId);
    }
}
