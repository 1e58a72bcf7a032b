/*
 * Immediate-mode test screen for CALVAVEX_Cloud. Each OnGUI pass lays out a left column of buttons
 * and a right column with a text log, and each column is at least half the screen wide. The left
 * buttons call Initialize, Load, Save and IsAvailable directly, and one section per type reads or
 * writes the fixed keys myFloat, myBool, myString and myInt. Every write goes through a Template
 * method that calls Set and then Save at once, so the pending list is uploaded on each press. A
 * Get only sees a written value after a later Load result has arrived. Each action prepends a line
 * to the log, newest first.
 */
using UnityEngine;

public class CmpTestingCloud : MonoBehaviour {

    /// <summary>
    /// Log text shown in the right column; PrintMessage puts new lines above old ones.
    /// </summary>
    string buffer = string.Empty;

    /// <summary>
    /// Minimum height for every button, shared by all instances because it is static.
    /// </summary>
    static float h = 60; 


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {


        // GUIStyle is a reference type, so style is the skin's label style itself, and the font
        // size set below changes every label.
        GUIStyle style = GUI.skin.label;

        // These skin settings are applied again on every OnGUI pass, before any control is laid
        // out.
        GUI.skin.box.fontSize = 20;
        GUI.skin.button.fontSize = 20;
        style.fontSize = 20;
        GUI.skin.label.fontStyle = FontStyle.Bold;

        // Both columns get at least half the width, so together they span the screen.
        float wHalf = Screen.width * 0.5f;

        GUILayout.BeginHorizontal();
        {
            GUILayout.BeginVertical(GUILayout.MinWidth(wHalf));
            {
                GUILayout.Label("Cloud General");

                GUILayout.BeginHorizontal();
                {

                    // GUI.color tints every following control until it is changed, which is why
                    // each yellow group sets it back to white afterwards.
                    GUI.color = Color.yellow;
                    if (GUILayout.Button("Initialise", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
                    {
                        // Registers the load handlers and starts a load; without it, load results
                        // never reach the loaded list that Get reads.
                        CALVAVEX_Cloud.Initialize();
                        PrintMessage("CALVAVEX_Cloud.Initialize();");
                    }

                    // ------------------ LOAD ---------------------
                    GUI.color = Color.white;
                    if (GUILayout.Button("Load All", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
                    {
                        // Loads without a callback, so the result is only visible through a later
                        // Get.
                        CALVAVEX_Cloud.Load();
                        PrintMessage("CALVAVEX_Cloud.Load();");
                    }

                    // ------------------ SAVE BUTTON -------------------
                    if (GUILayout.Button("Save All", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
                    {
                        // Uploads only the pairs set during this run.
                        CALVAVEX_Cloud.Save();
                        PrintMessage("CALVAVEX_Cloud.Save();");
                    }
                }
                GUILayout.EndHorizontal();


                // RenderSection Float
                RenderSectionFloat();



                // RenderSection Bool
                RenderSectionBool();

                // RenderSection String
                RenderSectionString();

                // RenderSection Int
                RenderSectionInt();




                GUILayout.Label("Get");
           
                if (GUILayout.Button("Status?", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
                {
                    // Reports false when offline or not signed in; in that state Set stores
                    // nothing and Get returns its default.
                    PrintMessage("CALVAVEX_Cloud.IsAvailable  = " + CALVAVEX_Cloud.IsAvailable());
                }


            }
            GUILayout.EndVertical();

            GUILayout.BeginVertical(GUILayout.MinWidth(wHalf));
            {
       
                GUILayout.BeginHorizontal();
                {

                    GUILayout.Label("Log");

                    // ------------------ CLEAR BUTTON -------------------
                    if (GUILayout.Button("Clear Log", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
                    {
                        // The marker remains as the bottom line, and later messages are prepended
                        // above it.
                        buffer = "//CLEAR";
                    }
                }
                GUILayout.EndHorizontal();

                GUILayout.Space(8f);
                GUILayout.Label(buffer);
            }
            GUILayout.EndVertical();


        }
        GUILayout.EndHorizontal();

    }

    void RenderSectionFloat()
    {
        GUILayout.Label("Float 'myFloat'");

        // ------------------ GET -------------------
        GUI.color = Color.yellow;
        if (GUILayout.Button("Get 'myFloat'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
        {
            // NaN as the default tells a missing value apart from any stored number.
            float v = CALVAVEX_Cloud.Get<float>("myFloat", float.NaN);
            PrintMessage("CALVAVEX_Cloud.Get<float>(\"myFloat\", float.NaN) = " + v);
        }


        GUI.color = Color.white;
        GUILayout.BeginHorizontal();
        {
            // ------------------ SET VALUE 0 -------------------
            if (GUILayout.Button("Set '1983'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetFloat("myFloat", 1983f);
            }

            // ------------------ SET VALUE 1 -------------------
            if (GUILayout.Button("Set '-8'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetFloat("myFloat", -8f);
            }

            // ------------------ SET VALUE 2 -------------------
            if (GUILayout.Button("Set '32'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetFloat("myFloat", 32f);
            }

            // ------------------ SET VALUE 3 -------------------
            if (GUILayout.Button("Set '1024789'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                // 1024789 is below 2^24, so a float holds it exactly.
                TemplateSetFloat("myFloat", 1024789f);
            }
        }
        GUILayout.EndHorizontal();
    }

    void RenderSectionBool()
    {
        GUILayout.Label("Bool 'myBool'");

        // ------------------ GET -------------------
        GUI.color = Color.yellow;
        if (GUILayout.Button("Get 'myBool'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
        {
            // With false as the default, a missing value cannot be told apart from a stored false.
            bool b = CALVAVEX_Cloud.Get<bool>("myBool", false);
            PrintMessage("CALVAVEX_Cloud.Get<bool>(\"myBool\", false) = " + b);
        }

        GUI.color = Color.white;
        GUILayout.BeginHorizontal();
        {
            // ------------------ SET TRUE -------------------
            if (GUILayout.Button("Set 'true'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetBool("myBool", true);
            }

            // ------------------ SET FALSE -------------------
            if (GUILayout.Button("Set 'false'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetBool("myBool", false);
            }

        }
        GUILayout.EndHorizontal();
    }

    void RenderSectionString()
    {
        GUILayout.Label("String 'myString'");

        // ------------------ GET -------------------
        GUI.color = Color.yellow;
        if (GUILayout.Button("Get 'myString'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
        {
            string str = CALVAVEX_Cloud.Get<string>("myString", string.Empty);
            PrintMessage("CALVAVEX_Cloud.Get<string>(\"myString\", \"\") = " + str);
        }


        GUI.color = Color.white;
        GUILayout.BeginHorizontal();
        {
            // ------------------ SET VALUE 0 -------------------
            if (GUILayout.Button("Set 'Jordan'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetString("myString", "Jordan");
            }

            // ------------------ SET VALUE 1 -------------------
            if (GUILayout.Button("Set 'Morgan'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetString("myString", "Morgan");
            }

            // ------------------ SET VALUE 2 -------------------
            if (GUILayout.Button("Set 'Casey'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetString("myString", "Casey");
            }

            // ------------------ SET VALUE 3 -------------------
            if (GUILayout.Button("Set long sentence", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                // This text contains non-ASCII letters and typographic apostrophes, which Set
                // turns into '?' before storing; its length shows up in Save's encoding-size log
                // line.
                TemplateSetString("myString", "Abendsonne Betrachtet, wie in Abendsonne-Glut Die grünumgebenen Hütten schimmern! Sie rückt und weicht, der Tag ist überlebt, Dort eilt sie hin und fördert neues Leben. O ! daß kein Flügel mich vom Boden hebt, Ihr nach und immer nach zu streben! Ich säh’ im ew’gen Abendstrahl Die stille Welt zu meinen Füßen, Entzündet alle Höhn, beruhigt jedes Tal, Den Silberbach in goldene Ströme fließen. Nicht hemmte dann den göttergleichen Lauf Der wilde Berg mit allen seinen Schluchten; Schon tut das Meer sich mit erwärmten Buchten Vor den erstaunten Augen auf. Doch scheint die Göttin endlich wegzusinken; Allein der neue Trieb erwacht, Ich eile fort, ihr ew’ges Licht zu trinken, Vor mir den Tag und hinter mir die Nacht, Den Himmel über mir und unter mir die Wellen. Ein schöner Traum, indessen sie entweicht! Ach, zu des Geistes Flügeln wird so leicht Kein körperlicher Flügel sich gesellen. Doch ist es jedem eingeboren, Daß sein Gefühl hinauf und vorwärts dringt, Wenn über uns, im blauen Raum verloren, Ihr schmetternd Lied die Lerche singt, Wenn über schroffen Fichtenhöhen Der Adler ausgebreitet schwebt Und über Flächen, über Seen Der Kranich nach der Heimat strebt.");
            }
        }
        GUILayout.EndHorizontal();
    }

    void RenderSectionInt()
    {
        GUILayout.Label("Float 'myInt'");

        // ------------------ GET -------------------
        GUI.color = Color.yellow;
        if (GUILayout.Button("Get 'myInt'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
        {
            // None of the buttons here stores -1, so a result of -1 means no loaded value was
            // found.
            int v = CALVAVEX_Cloud.Get<int>("myInt", -1);
            PrintMessage("CALVAVEX_Cloud.Get<int>(\"myInt\", -1) = " + v);
        }


        GUI.color = Color.white;
        GUILayout.BeginHorizontal();
        {
            // ------------------ SET VALUE 0 -------------------
            if (GUILayout.Button("Set '123'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetInt("myInt", 123);
            }

            // ------------------ SET VALUE 1 -------------------
            if (GUILayout.Button("Set '98287'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetInt("myInt", 98287);
            }

            // ------------------ SET VALUE 2 -------------------
            if (GUILayout.Button("Set '456789789'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                // 456789789 is within the int range, whose maximum is 2147483647.
                TemplateSetInt("myInt", 456789789);
            }

            // ------------------ SET VALUE 3 -------------------
            if (GUILayout.Button("Set '-8096'", GUILayout.MinHeight(h), GUILayout.ExpandWidth(true)))
            {
                TemplateSetInt("myInt", -8096);
            }
        }
        GUILayout.EndHorizontal();
    }

    // ################################# Methods #########
    void TemplateSetBool(string key, bool value)
    {
        // Set does nothing when IsAvailable is false, but Save still runs and the log line is
        // still written.
        CALVAVEX_Cloud.Set<bool>(key, value);
        CALVAVEX_Cloud.Save();
        PrintMessage("CALVAVEX_Cloud.Set<bool>(\"" + key + "\", " + value + ");");
    }

    /// <summary>
    /// Same Set-then-Save sequence as TemplateSetBool; each press uploads the whole pending list,
    /// not only this key.
    /// </summary>
    void TemplateSetFloat(string key, float value)
    {
        CALVAVEX_Cloud.Set<float>(key, value);
        CALVAVEX_Cloud.Save();
        PrintMessage("CALVAVEX_Cloud.Set<float>(\"" + key + "\", " + value + ");");
    }

    /// <summary>
    /// Set strips '~' and non-ASCII characters before storing, so the logged value can differ from
    /// the saved one.
    /// </summary>
    void TemplateSetString(string key, string value)
    {
        CALVAVEX_Cloud.Set<string>(key, value);
        CALVAVEX_Cloud.Save();
        PrintMessage("CALVAVEX_Cloud.Set<string>(\"" + key + "\", " + value + ");");
    }

    /// <summary>
    /// Ints are stored by their ToString form and parsed back by Get through ChangeType.
    /// </summary>
    void TemplateSetInt(string key, int value)
    {
        CALVAVEX_Cloud.Set<int>(key, value);
        CALVAVEX_Cloud.Save();
        PrintMessage("CALVAVEX_Cloud.Set<int>(\"" + key + "\", " + value + ");");
    }

    void PrintMessage(string msg)
    {
        // Messages "A" then "B" leave "B\nA", with the newest line on top.
        if (buffer.Length == 0)
        {
            buffer = msg;
        }
        else
        {
            buffer = msg + "\n" + buffer;
        }
    }


}
