/*
 * A computer item that shows a scrolling window of typed-out text. Each tap while it is not in a
 * hand reveals three more characters, keeps at most three lines and plays a key sound. While held
 * in a character's hand, the text is hidden and the item is mirrored for the right hand. Picking
 * it up restores normal scale and shows the text again.
 */
using UnityEngine;

// ComputerItem
public class DraggableComputer : DraggableItem {

    private string finalText;
    private string cutText;
    private int charCount;
    private int charStep = 3;
    private int numberOfLines = 3;
    private GameObject textGameObject;
    public TextMesh textMesh;
    private AudioParams audioParams;

    public override void Awake()
    {
        base.Awake();

        finalText = "x=1 \ny=\"wat\"\nz=y-x\ni=16\ndo\n\tprint(z)\n\ti--\nwhile(i)\ny+=\"man\"\nprint(y)\n";
        cutText = finalText;
        textGameObject = transform.Find("ComputerText").gameObject;
        // Shows the first three characters right away, since charCount goes from 0 to 3.
        updateText();
    }


    public override void Start() {

        // Runs before base.Start, so the text is hidden for computers that begin in a hand.
        if (transform.parent != null && transform.parent.GetComponent<CharacterHandSurface>())
            textGameObject.SetActive(false);

        base.Start();

        audioParams = GetComponent<AudioParams>();
    }

    public override bool BeforeDragStarted(Vector2 position)
    {
        transform.localScale = new Vector3(1, 1, 1);

        textGameObject.SetActive(true);

        return true;
    }

    public override bool AfterDragEnded(Vector2 position, Vector2 startPosition, float deltaTime)
    {

        if (transform.parent && transform.parent.GetComponent<CharacterHandSurface>())
        {

            textGameObject.SetActive(false);

            // The left hand keeps normal scale, while the right hand flips the x scale.
            if (transform.parent.GetComponent<CharacterHandSurface>().leftHand)
                transform.localScale = Vector3.one;
            else
            {
                transform.localScale = new Vector3(-1, 1, 1);
                animationController.RestoreScale(this);
            }
        }

        return true;
    }

    public override bool AfterTap(Vector2 position, Vector2 startPosition)
    {

        if (transform.parent && transform.parent.GetComponent<CharacterHandSurface>()) {

            textGameObject.SetActive(false);

            if (transform.parent.GetComponent<CharacterHandSurface>().leftHand)
                transform.localScale = Vector3.one;
            else
            {
                transform.localScale = new Vector3(-1, 1, 1);
                animationController.RestoreScale(this);
            }
        }
        else
        {
            updateText();

            // The random int from 0 to 2 picks one of three clips, and the pitch varies by up to
            // 5%.
            audioParams.clipName = "computerPress" + Random.Range(0, 3);
            audioParams.pitch = Random.Range(0.95f, 1.05f);
            AudioManager.Play(audioParams);
        }

        return true;
    }

    void updateText()
    {
        // Revealing past the end restarts from the full text with three characters shown.
        charCount += charStep;

        if (charCount > cutText.Length)
        {
            cutText = finalText;
            charCount = charStep;
        }

        string tempText = cutText.Substring(0, charCount);



        string[] tempLines = tempText.Split('\n');

        // Three newlines give four Split parts, so the first line is dropped from cutText.
        // charCount then shrinks by that line's length, including its newline (5 for "x=1 \n"), so
        // the window ends at the same character.
        if (tempLines.Length > numberOfLines)
        {


            int firstLineEnd = tempText.IndexOf('\n') + 1;

            charCount = charCount - firstLineEnd;

            cutText = cutText.Substring(firstLineEnd);

            tempText = cutText.Substring(0, charCount);


        }

        textMesh.text = tempText;
    }

    public override void SetOrderInLayer (int order)
    {        

        base.SetOrderInLayer(order);

        // The text renders in the same sorting layer and order as the computer sprite.
        textGameObject.renderer.sortingLayerName = gameObject.GetComponent<SpriteRenderer>().sortingLayerName;
        textGameObject.renderer.sortingOrder = order;

        if(GetWaterLine() != null) {
            GetWaterLine().GetComponent<SpriteRenderer>().sortingOrder = order + 1;
        }
    }

}
