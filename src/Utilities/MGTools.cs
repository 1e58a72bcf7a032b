/*
 * Static helpers for Unity objects and text: random list picks, layer and parent-hierarchy walks,
 * screen-coordinate conversion, three letter-case converters, and a routine that scales a model to
 * fit a frame and returns its bounds center. None of them share state.
 */
using UnityEngine;
using System.Collections.Generic;


public class MGTools
{
    public static type getRandomElementFromList<type>( List<type> inList )
    {
        // Random.value lies in 0..1 inclusive, and scaling by Count minus 0.0001 keeps the floored
        // index at most Count - 1; for three items the product runs from 0 to 2.9999.
        int r = (int)Mathf.Floor(Random.value * (inList.Count-0.0001f));

        return inList[r];
    }

    public static void recursiveLayerChange(Transform inTransform, string inLayerName)
    {
        inTransform.gameObject.layer = LayerMask.NameToLayer(inLayerName);

        // Depth-first: this object's layer is set first, then each descendant's.
        foreach (Transform t in inTransform)
            recursiveLayerChange(t,inLayerName);
    }

    public static T findComponentInParentHeirarchy<T>(GameObject inStartingObj, GameObject inTerminationObj = null) where T:MonoBehaviour
    {
        // The search starts at the parent, not the object itself. The termination object's own
        // component is checked when its child is visited, but nothing above it is.
        if(inStartingObj == inTerminationObj || inStartingObj.transform.parent == null)
            return null;

        T test = inStartingObj.transform.parent.gameObject.GetComponent<T>();

        if(test)
            return test;

        return findComponentInParentHeirarchy<T>(inStartingObj.transform.parent.gameObject,inTerminationObj);
    }

    public static Vector3 getCentroidalScreenPosition(Vector3 inNonCentroidalPosition)
    {
        // Moves the origin to the screen center: on an 800 by 600 screen, (400, 300) becomes (0,
        // 0).
        return new Vector3(inNonCentroidalPosition.x - Screen.width/2f,  inNonCentroidalPosition.y - Screen.height/2f, inNonCentroidalPosition.z);
    }

    public static string ToSpaceSeparatedStringFromCamelCase(string inString)
    {
        string s = string.Empty;
        int printCount = 0;
        foreach(char c in inString)
        {
            if(s.Length > 1 && System.Char.IsLower(c))
            {
                // if the first letter is lower, we probably have a string already in camel case
                if(printCount == 0)
                    s += c.ToString().ToUpper();
                else
                    s += c.ToString();
            }
            else if(!System.Char.IsWhiteSpace(c))
            {
                // Upper-cases and prefixes with a space every character that isn't lower case, and
                // also any character before s holds two characters, while whitespace is dropped.
                // So "camelCase" becomes " Camel Case" with a leading space, and "ABC" becomes " A
                // B C".
                s += " " + c.ToString().ToUpper();
            }
            printCount++;
        }

        return s;
    }

    public static string ToUpperFromCamelCase(string inString)
    {
        return MGTools.ToSpaceSeparatedStringFromCamelCase(inString).ToUpper();
    }

    public static string ToSentenceCase(string inString)
    {
        string s = string.Empty;
        bool isNewSentence = true;

        foreach(char c in inString)
        {
            if(isNewSentence && System.Char.IsLetter(c))
            {
                s += c.ToString().ToUpper();
                isNewSentence = false;
            }
            else            
            {
                // Any non-space character clears the flag, so a letter after a quote or digit
                // stays lower case; only '.' sets the flag again, so "hi. there" becomes "Hi.
                // There".
                if(!System.Char.IsWhiteSpace(c))
                    isNewSentence = false;

                if(c == '.')
                    isNewSentence = true;

                s += c.ToString();
            }
        }

        return s;
    }

    public static string ToCapitalCase(string inString)
    {
        string s = string.Empty;
        bool isNewSentence = true;

        foreach(char c in inString)
        {
            if(isNewSentence && System.Char.IsLetter(c))
            {
                s += c.ToString().ToUpper();
                isNewSentence = false;
            }
            else
            {
                // Only whitespace sets the flag, and other non-letters leave it set, so "(a b"
                // becomes "(A B" while "o'neil" becomes "O'neil".
                if(System.Char.IsWhiteSpace(c))
                    isNewSentence = true;
                s += c.ToString();
            }
        }

        return s;
    }

    public static Vector3 Fit3DModelToFrame(Transform inModel, float inWidth, float inHeight, bool scaleIfSmaller = false)
    {
        Bounds expandedBounds = new Bounds();
        Renderer[] renderers = inModel.GetComponentsInChildren<Renderer>(false);
        foreach(Renderer r in renderers)
        {
            // A size.z of zero counts as no bounds gathered yet, so the first renderer replaces
            // the empty default instead of being merged with the origin.
            if(expandedBounds.size.z == 0)
                expandedBounds = r.bounds;
            else
                expandedBounds.Encapsulate(r.bounds);
        }
        
        if(scaleIfSmaller || (expandedBounds.size.x > inWidth || expandedBounds.size.y > inHeight))
        {
            // Replaces any earlier scale with inWidth over the measured width. A 2 by 4 model at
            // scale 1 in a 2 by 2 frame gets scale 1 here, and the height pass below then
            // multiplies it by 2/4, giving 1 by 2.
            inModel.localScale = Vector3.one * inWidth / expandedBounds.size.x;
            expandedBounds = new Bounds();
            MeshRenderer[] mrenderers = inModel.GetComponentsInChildren<MeshRenderer>(false);
            foreach(MeshRenderer r in mrenderers)
            {
                if(expandedBounds.size.z == 0)
                    expandedBounds = r.bounds;
                else
                    expandedBounds.Encapsulate(r.bounds);
            }
            SkinnedMeshRenderer[] srenderers = inModel.GetComponentsInChildren<SkinnedMeshRenderer>(false);
            foreach(SkinnedMeshRenderer r in srenderers)
            {
                if(expandedBounds.size.z == 0)
                    expandedBounds = r.bounds;
                else
                    expandedBounds.Encapsulate(r.bounds);
            }
            if(expandedBounds.size.y > inHeight)
            {
                inModel.localScale = Vector3.one * (inHeight / expandedBounds.size.y  * inModel.transform.localScale.x);

                expandedBounds = new Bounds();
                MeshRenderer[] mrenderers2 = inModel.GetComponentsInChildren<MeshRenderer>(false);
                foreach(MeshRenderer r in mrenderers2)
                {
                    if(expandedBounds.size.z == 0)
                        expandedBounds = r.bounds;
                    else
                        expandedBounds.Encapsulate(r.bounds);
                }
                SkinnedMeshRenderer[] srenderers2 = inModel.GetComponentsInChildren<SkinnedMeshRenderer>(false);
                foreach(SkinnedMeshRenderer r in srenderers2)
                {
                    if(expandedBounds.size.z == 0)
                        expandedBounds = r.bounds;
                    else
                        expandedBounds.Encapsulate(r.bounds);
                }
            }
        }
        
        // The center of the last measured world-space bounds.
        return expandedBounds.center;
    }
}
