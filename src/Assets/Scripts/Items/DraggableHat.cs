/*
 * Positions a draggable hat on a character's head. At start it builds a name-to-offset table from
 * two parallel inspector lists. LocalPositionOnHead uses that table's offset for the target
 * character, or the general offset if the name is absent, and places the hat's centre half its
 * height above the surface's bottom edge.
 */
using System.Collections.Generic;
using UnityEngine;

public class DraggableHat : DraggableItem {
    public Vector2 generalOffsetFromCharacter;
    public List<Vector2> specificOffsetFromCharacter = new List<Vector2>();
    public List<string> characters = new List<string>();
    private Dictionary<string, Vector2> characterOffsets = new Dictionary<string, Vector2>();

    public void Start() {
        base.Start();
        // If the lengths differ, only a log is written and the table stays empty, so every
        // character gets the general offset; a repeated name makes Add throw.
        if (specificOffsetFromCharacter.Count != characters.Count) {
            Debug.Log("ERROR! Offsets for "+name+" are not specified correctly");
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
        Vector3 hatPosition = targetSurface.hatPositionBottomEdge;
        // With a bottom edge at y 1.0 and an item height of 0.4, the centre lands at 1.2 before
        // the offset is added.
        hatPosition = new Vector3(hatPosition.x, hatPosition.y + ItemSize().y * 0.5f, 0);
        hatPosition = new Vector3(hatPosition.x + currectOffset.x, hatPosition.y + currectOffset.y, -0.02f);
        return hatPosition;
    }
}
