using System.Collections.Generic;
using UnityEngine;

public class DraggableHat : DraggableItem {
    public Vector2 generalOffsetFromCharacter;
    public List<Vector2> specificOffsetFromCharacter = new List<Vector2>();
    public List<string> characters = new List<string>();
    private Dictionary<string, Vector2> characterOffsets = new Dictionary<string, Vector2>();

    public void Start() {
        base.Start();
        if (specificOffsetFromCharacter.Count != characters.Count) {
            Debug.Log("ERROR! Offsets for "+base.name+" are not specified correctly");
        } else {
            int i = 0;
            foreach (string character in characters) {
                characterOffsets.Add(character, specificOffsetFromCharacter[i]);
                i++;
            }
        }
    }

    public Dictionary<string, Vector2> CharacterOffsets {
        get { return characterOffsets;  }
    }

    public Vector3 LocalPositionOnHead(CharacterHeadSurface targetSurface) {
        Vector2 currectOffset = generalOffsetFromCharacter;
        if (CharacterOffsets.ContainsKey(targetSurface.character.name)) {
            currectOffset = CharacterOffsets[targetSurface.character.name];
        }
        Vector3 hatPositionGlobal = targetSurface.hatPositionBottomEdge;
        hatPositionGlobal = new Vector3(hatPositionGlobal.x, hatPositionGlobal.y + ItemSize().y * 0.5f, 0);
        hatPositionGlobal = new Vector3(hatPositionGlobal.x + currectOffset.x, hatPositionGlobal.y + currectOffset.y, -0.02f);
        return hatPositionGlobal;
    }
}
