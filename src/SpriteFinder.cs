/*
 * When the on-screen Search button is pressed, walks every descendant of searchRoot depth-first.
 * It writes each distinct UISprite sprite name, one per line, to GridSprites.txt in the
 * application's data folder.
 */
using System.Text;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class SpriteFinder : MonoBehaviour
{
    public GameObject searchRoot;

    private StringBuilder sb;
    private HashSet<string> sprites;


    void SearchChild(Transform t)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);

            UISprite sprite = child.GetComponent<UISprite>();
            if (sprite != null)
            {
                // The set keeps first-seen order with no repeats: the names A, B, A are written as
                // "A\nB\n".
                if (!sprites.Contains(sprite.spriteName)) // remove duplicates
                {
                    sb.Append(sprite.spriteName + "\n");
                    sprites.Add(sprite.spriteName);
                }
            }

            SearchChild(child);
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 100, 30), "Search"))
        {
            // A new builder and set are made on each press, so the file reflects only this search.
            sb = new StringBuilder();
            sprites = new HashSet<string>();

            if (searchRoot != null)
            {
                // SearchChild inspects only children, so a sprite on searchRoot itself is not
                // listed.
                SearchChild(searchRoot.transform);
                File.WriteAllText(Application.dataPath + "/GridSprites.txt", sb.ToString());
            }
        }
    }

}
