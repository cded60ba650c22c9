/*
 * Builds 2D forest pieces in the open scene from layered modular sprites, and can flatten a piece
 * into one PNG sprite while keeping a prefab for later editing. OnGUI is a page machine driven by
 * wizardPage. Page 0 finds or creates the ForestDesigner root and picks a TREES, PLANTS or ROCKS
 * group, pages 1 to 3 generate, randomize, browse and save pieces in that group, and pages 4 and 5
 * hold scale, auto-select and save-all actions. The pages reach the helpers only through shared
 * fields: daSubParent is the current group, daMainObject the current piece and daCurrLayerObj the
 * last layer made. GenerateObjectName has to run before CreateElement, because it leaves the
 * search name and folder in theCreationFileName and mainPath for CreateElement to read. Every
 * asset path starts from HPFDpath, which the first OnGUI derives from this script's own location.
 */
using UnityEngine;
using UnityEditor;
using System.IO;
using UnityEditor.SceneManagement;
using System;

/// <summary>
/// Unity builds the window through ScriptableObject, so the constructor only seeds defaults. All
/// other state lives in the private fields below, which OnGUI and the helpers it calls read and
/// write in turn.
/// </summary>
[Serializable]
public class ForestDesigner : EditorWindow
{
    /// <summary>
    /// daMainObject is the piece being edited and the parent CreateElement puts layers under.
    /// daSubParent is the group that pieces are created in and browsed within. HPFDparent is the
    /// scene root holding the groups. daCurrLayerObj is the layer CreateElement made most recently,
    /// which the rocks pages move to child index 0.
    /// </summary>
    GameObject daCurrLayerObj, daMainObject, daSubParent, HPFDparent;
    /// <summary>
    /// Set for each layer in SaveTextureToFile, so the sprite name can be read from a child or, for
    /// a childless piece, from the piece itself.
    /// </summary>
    Transform tempTransform;
    /// <summary>
    /// theCreationFileName and mainPath are the outputs of GenerateObjectName and the name and
    /// folder that CreateElement and FindIfAssetIsAvailable search next. tempString carries values
    /// between steps, such as the two design digits of a tree top that choose matching leaves.
    /// tempStringThree is scratch for the asset finders, and HPFDpath is the asset root, e.g.
    /// Assets/HPFD.
    /// </summary>
    string mainPath, tempString, tempStringTwo, tempStringThree, theCreationFileName, HPFDpath;
    float randomY, randomRotate;
    /// <summary>
    /// PosX, PosY and PosZ are a shared scratch position. RefreshPosition fills them from an
    /// object's local position, GenerateButtonPress reads them to place a new piece, and
    /// SaveTextureToFile keeps a piece's position in them across its replacement. currSibling is
    /// the child index SelectPrevious and SelectNext step through; it is held as a float and cast
    /// to int on use.
    /// </summary>
    float PosX, PosY, PosZ, tempFloatOne, tempFloatTwo, currSibling;
    /// <summary>
    /// daSubParentScale and HPFDglobalScale mirror the x scale of the current group and of the
    /// root, so the sliders start from the scene's values. tempX and tempY hold the preview size
    /// that AfterSaveMenu computes.
    /// </summary>
    float tempX, tempY, tempX2, tempY2, daSubParentScale, HPFDglobalScale;
    /// <summary>
    /// assetCheckBool receives the result of FindIfAssetIsAvailable and assetCheckBool2 that of
    /// FindIfAssetIsAvailable2, so the name check inside GenerateObjectName leaves the first flag
    /// alone for the caller's own check. prefabCheckBool marks that AfterSaveMenu has already
    /// looked up the prefab for the current piece. runOnceBool makes page 0 run its start-up block
    /// on its next draw, and autoSelectBool backs the settings toggle.
    /// </summary>
    bool boolOne, prefabCheckBool, runOnceBool, assetCheckBool, assetCheckBool2, autoSelectBool;
    /// <summary>
    /// directoryFind is true from construction until the first OnGUI has looked up HPFDpath.
    /// </summary>
    bool displayGUI, directoryFind;
    /// <summary>
    /// A value of 1 makes RefreshPosition select the object it is given and 2 stops it. The value
    /// is kept in PlayerPrefs, where 0 stands for a key never written.
    /// </summary>
    int autoSelectGameObject;
    /// <summary>
    /// wizardPage selects the OnGUI page: 0 main menu, 1 trees, 2 plants, 3 rocks, 4 settings, 5
    /// save-all confirmation. tempInt holds layer counts and the piece number built in
    /// GenerateButtonPress.
    /// </summary>
    int wizardPage, tempInt;
    /// <summary>
    /// Picks the sprite SaveTextureToFile assigns after saving: 0 the full _HQ image, 1 an _MQ
    /// image at half size, 2 an _LQ image at a third. The value round-trips through PlayerPrefs.
    /// </summary>
    int defaultQualityInt;
    /// <summary>
    /// Each count is an exclusive upper bound for UnityEngine.Random.Range in GenerateObjectName,
    /// so design numbers run from 1 to the count minus one. With numOfTreeRoots at 6, roots use
    /// designs 01 to 05.
    /// </summary>
    int numOfTreeRoots, numOfTreeTop, numOfTreeTrunk, numOfTreeLeavesBulk, numOfPlants, numOfRocks;
    /// <summary>
    /// texture1 and texture2 are reloaded from disk for each button as it is drawn, so the same
    /// field holds a different image at each point of a draw. buttonBack is loaded once in the page
    /// 0 start-up block and reused by every Back button.
    /// </summary>
    Texture2D texture1, texture2, buttonBack;
    /// <summary>
    /// One scroll offset shared by all pages, so it carries over when the page changes.
    /// </summary>
    Vector2 scrollPosition;
    Vector3 daPos;

    /// <summary>
    /// runOnceBool and directoryFind start true so that the first OnGUI locates the asset root and
    /// runs the page 0 start-up block. autoSelectGameObject starts at 1, so pieces are selected
    /// until the prefs say otherwise.
    /// </summary>
    public ForestDesigner()
    {
        runOnceBool = true;
        directoryFind = true;

        autoSelectGameObject = 1;

        // These bounds have to match the design files on disk: a number with no matching asset
        // makes GenerateObjectName fall back to its placeholder image.
        numOfTreeRoots = 6;
        numOfTreeTop = 4;
        numOfTreeTrunk = 2;
        numOfTreeLeavesBulk = 4;
        numOfPlants = 6;
        numOfRocks = 5;
    }

    /// <summary>
    /// Adds the menu entry. GetWindow focuses an open ForestDesigner window or creates one.
    /// </summary>
    [MenuItem("Window/2D Forest Designer")]
    public static void ShowWindow() // Opens Window
    {
        GetWindow(typeof(ForestDesigner));
    }

    /// <summary>
    /// Creates a new window instance with ScriptableObject.CreateInstance and shows it; unlike
    /// ShowWindow, it does not look for a window that is already open.
    /// </summary>
    public static void Init()
    {
        ForestDesigner window = (ForestDesigner)ScriptableObject.CreateInstance(typeof(ForestDesigner)); // Creates Window ref
        window.Show();
    }

    /// <summary>
    /// Unity calls this for every GUI event of the window, layout and repaint included. Each page's
    /// code, including scene writes that happen outside a button press such as the scale sliders,
    /// therefore runs many times per interaction.
    /// </summary>
    public void OnGUI()
    {
        // Unity's overloaded null test is also true for objects that have been destroyed. Deleting
        // the root or the current group, or opening another scene, therefore sends the window back
        // to the main menu and reruns the start-up block, which keeps the group pages from using a
        // missing object.
        if ((HPFDparent == null) || (daSubParent == null))
        {
            runOnceBool = true;
            wizardPage = 0;
        }

        if (directoryFind)
        {
            // FindAssets searches asset names for the text, and the loop keeps the last match.
            // Dropping 26 characters, the length of /Editor/HPFD_EditorFree.cs, turns
            // Assets/HPFD/Editor/HPFD_EditorFree.cs into Assets/HPFD, which every other path here
            // is built on.
            string[] guids = AssetDatabase.FindAssets("HPFD_EditorFree");
            foreach (string guid in guids)
            {
                string spritePath = AssetDatabase.GUIDToAssetPath(guid);
                HPFDpath = spritePath.Substring(0, spritePath.Length - 26);
            }
            // Cleared so the search runs once per window instance.
            directoryFind = false;

        }

        switch (wizardPage)
        {

            // The start-up block below runs only while runOnceBool is set. Every Back button and
            // every menu button sets it again.
            case 0: // Main Menu
                    //////////////////////////////////////////////////////////////////////////////////////
                    //                     RUN ON START
                    ////////////////////////////////////////////////////////////////////////////////////// 
                if (runOnceBool)
                {
                    // Clears the current piece and the browse index, so a group page opens with no
                    // piece and picks the first one of its kind on its own draw.
                    runOnceBool = false;
                    prefabCheckBool = false;
                    daMainObject = null;
                    daCurrLayerObj = null;
                    currSibling = 0;

                    //GET QUALITY FROM PREFS
                    if (PlayerPrefs.GetInt("HPFDdefaultQualityInt") > 0)
                        defaultQualityInt = PlayerPrefs.GetInt("HPFDdefaultQualityInt");
                    else
                        PlayerPrefs.SetInt("HPFDdefaultQualityInt", defaultQualityInt);
                    

                    //GET AUTO SELECT INFO FROM PREFS
                    if (PlayerPrefs.GetInt("HPFDautoSelectGameObject") > 0)
                        autoSelectGameObject = PlayerPrefs.GetInt("HPFDautoSelectGameObject");
                    else
                        PlayerPrefs.SetInt("HPFDautoSelectGameObject", autoSelectGameObject);

                    // The prefs reads above treat 0 as unset, since PlayerPrefs.GetInt returns 0
                    // for a missing key, and write the field's current value instead. A stored 2
                    // turns auto-select off; any other value leaves it on.
                    if (autoSelectGameObject == 2)
                        autoSelectBool = false;
                    else
                        autoSelectBool = true;

                    // This block is the one place that sets buttonBack, and pages 1 to 5 draw
                    // their Back button with it.
                    buttonBack = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_Back.psd", typeof(Texture2D));


                    // Reuses an existing "ForestDesigner" root in the scene. Only a new root gets
                    // the three TREES, PLANTS and ROCKS groups created under it. A reused root
                    // stands in as the sub-group until a group page picks one, so the null check
                    // at the top of OnGUI lets the other pages open.
                    if (GameObject.Find("ForestDesigner"))
                    {
                        HPFDparent = GameObject.Find("ForestDesigner");
                        daSubParent = HPFDparent;
                    }
                    else
                    {
                        // A fresh root gets all three groups at once, so the group buttons below
                        // find them by path.
                        HPFDparent = new GameObject("ForestDesigner");

                        daSubParent = new GameObject("TREES");
                        daSubParent.transform.SetParent(HPFDparent.transform, false);

                        daSubParent = new GameObject("PLANTS");
                        daSubParent.transform.SetParent(HPFDparent.transform, false);

                        // daSubParent is left on ROCKS, the last group made, which satisfies the
                        // null check at the top of OnGUI until a group button picks the real one.
                        daSubParent = new GameObject("ROCKS");
                        daSubParent.transform.SetParent(HPFDparent.transform, false);

                    }
                }
                    //////////////////////////////////////////////////////////////////////////////////////
                    //                     MAIN MENU
                    ////////////////////////////////////////////////////////////////////////////////////// 

                scrollPosition = GUI.BeginScrollView(new Rect(10, 0, Screen.width - 10, Screen.height - 10), scrollPosition, new Rect(0, 0, 120, 520));

                // Each menu button sits in its own fixed area 120 pixels below the previous one.
                // The scroll view is 520 pixels tall, so all four buttons stay reachable in a
                // short window.
                GUILayout.BeginArea(new Rect(10, 20, 300, 500));
                texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_Trees.psd", typeof(Texture2D));
                if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(110)))
                {
                    // Rearms the start-up block for the next time page 0 is shown, which resets
                    // the piece and reloads the prefs.
                    runOnceBool = true;

                    // A path with a leading slash is matched from the scene root, so only a TREES
                    // group directly under a root-level ForestDesigner is found. If the user
                    // deleted the group, a new one is made.
                    if (GameObject.Find("/ForestDesigner/TREES"))
                        daSubParent = GameObject.Find("/ForestDesigner/TREES");
                    else
                    {
                        daSubParent = new GameObject("TREES");
                        daSubParent.transform.SetParent(HPFDparent.transform, false);

                    }

                    // Selects the first existing tree piece. Piece names have the form HPFD_ plus
                    // a five-letter kind plus _ plus a number or stamp, so characters 5 to 8 of
                    // HPFD_Trees_2 give Tree.
                    if (daSubParent.transform.childCount > 0)
                    {
                        for (int i = 0; i < daSubParent.transform.childCount; ++i)
                            if (daSubParent.transform.GetChild(i).name.Substring(5, 4) == "Tree")
                            {
                                daMainObject = daSubParent.transform.GetChild(i).gameObject;
                                RefreshPosition(daMainObject);
                                break;
                            }
                    }

                    // Seeds the group scale slider from the group's current x scale.
                    daSubParentScale = daSubParent.transform.localScale.x;

                    wizardPage = 1;
                }
                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(10, 140, 300, 500));
                texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_Plants.psd", typeof(Texture2D));
                if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(110)))
                {
                    runOnceBool = true;

                    if (GameObject.Find("/ForestDesigner/PLANTS"))
                        daSubParent = GameObject.Find("/ForestDesigner/PLANTS");
                    else
                    {
                        daSubParent = new GameObject("PLANTS");
                        daSubParent.transform.SetParent(HPFDparent.transform, false);

                    }

                    // Same choice as for trees, but over five characters, since Plant fills them:
                    // HPFD_Plant_4 gives Plant.
                    if (daSubParent.transform.childCount > 0)
                    {
                        for (int i = 0; i < daSubParent.transform.childCount; ++i)
                            if (daSubParent.transform.GetChild(i).name.Substring(5, 5) == "Plant")
                            {
                                daMainObject = daSubParent.transform.GetChild(i).gameObject;
                                RefreshPosition(daMainObject);
                                break;
                            }

                    }

                    daSubParentScale = daSubParent.transform.localScale.x;

                    wizardPage = 2;
                }

                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(10, 260, 300, 500));
                texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_Rocks.psd", typeof(Texture2D));
                if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(110)))
                {
                    runOnceBool = true;

                    if (GameObject.Find("/ForestDesigner/ROCKS"))
                        daSubParent = GameObject.Find("/ForestDesigner/ROCKS");
                    else
                    {
                        daSubParent = new GameObject("ROCKS");
                        daSubParent.transform.SetParent(HPFDparent.transform, false);
                    }

                    // Rocks also fills five characters: HPFD_Rocks_1 gives Rocks.
                    if (daSubParent.transform.childCount > 0)
                    {
                        for (int i = 0; i < daSubParent.transform.childCount; ++i)
                            if (daSubParent.transform.GetChild(i).name.Substring(5, 5) == "Rocks")
                            {
                                daMainObject = daSubParent.transform.GetChild(i).gameObject;
                                RefreshPosition(daMainObject);
                                break;
                            }

                    }

                    daSubParentScale = daSubParent.transform.localScale.x;

                    wizardPage = 3;
                }
                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(10, 380, 300, 500));
                texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_Settings.psd", typeof(Texture2D));
                if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(110)))
                {
                    runOnceBool = true;
                    // The settings slider starts from the root's current x scale.
                    HPFDglobalScale = HPFDparent.transform.localScale.x;

                    wizardPage = 4;
                }
                GUILayout.EndArea();
                GUI.EndScrollView();

                break;

            // Tree page: generate a tree, browse tree pieces, rebuild parts of a layered tree,
            // save it to a texture, or use the AfterSaveMenu tools once it is flattened.
            case 1: // Tree Menu
                    //////////////////////////////////////////////////////////////////////////////////////
                    //                     TREE MENU
                    ////////////////////////////////////////////////////////////////////////////////////// 

                scrollPosition = GUI.BeginScrollView(new Rect(10, 0, Screen.width - 10, Screen.height - 80), scrollPosition, new Rect(0, 0, 120, 550));


                GUILayout.BeginArea(new Rect(10, 10, 250, 500));
                EditorGUILayout.LabelField("Buy Full version from the asset store");
                EditorGUILayout.LabelField("for more designs and features");
                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(10, 50, 300, 500));
                texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_GenTree.psd", typeof(Texture2D));
                if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                {

                    // Creates an empty HPFD_Trees_N piece under the group and makes it
                    // daMainObject, so the layers below go into it. It is placed 5 units right of
                    // the selection, or at (-5, -10) when nothing is selected.
                    GenerateButtonPress("Trees", -10, -10);

                    // Generate Types
                    GenerateObjectName("treeRoots", true, true, "N", "H", 1, "01", "BasicRoots");
                    // Each CreateElement reads the name and folder that GenerateObjectName just
                    // left in theCreationFileName and mainPath, so the two calls must stay paired
                    // in this order. Roots go at the piece origin.
                    CreateElement(theCreationFileName, mainPath, 0, 0, 0, 1, 1, 1);

                    // With a one in five chance the tree gets a top at z 0 and no leaves.
                    // Otherwise the top goes to z 1 and up to nine leaf layers go at z -1 to -9,
                    // all near y 10.2.
                    if (UnityEngine.Random.value > 0.8f)
                    {
                        GenerateObjectName("treeTop", true, true, "N", "H", 1, "01", "01");
                        CreateElement(theCreationFileName, mainPath, 0, 10.235f, 0, 1, 1, 1);
                    }
                    else
                    {
                        GenerateObjectName("treeTop", true, true, "N", "H", 1, "01", "01");
                        CreateElement(theCreationFileName, mainPath, 0, 10.235f, 1, 1, 1, 1);
                        // A tree top name starts with the eight characters HPFD_TTP, so characters
                        // 8 and 9 are its two design digits. HPFD_TTP03N_BR0101HN_0 gives 03, and
                        // the leaves below are looked up under that top's number.
                        tempString = theCreationFileName.Substring(8, 2);
                        // Tries leaf variants 01 to 09 for this top. A variant is added only if
                        // FindIfAssetIsAvailable finds an asset by the generated name in mainPath,
                        // and then with a four in five chance, at z -i so each variant gets its
                        // own depth.
                        for (int i = 1; i < 10; ++i)
                        {
                            tempStringTwo = "0" + i;
                            GenerateObjectName("treeLeavesBulk", true, true, "S", "H", 1, tempString, tempStringTwo);
                            FindIfAssetIsAvailable(theCreationFileName, mainPath);
                            if (assetCheckBool)
                                if (UnityEngine.Random.value > 0.2f)
                                    CreateElement(theCreationFileName, mainPath, 0, 10.2f, 0 - i, 1, 1, 1);
                        }
                    }

                    // Deletes any placeholder layer, which GenerateObjectName's fallback names
                    // blankimage4test_0, and selects the piece when auto-select is on.
                    RefreshPosition(daMainObject);
                }
                GUILayout.EndArea();

                // The browse and edit controls appear only once a tree piece is current; the else
                // branch below picks one when the group has any.
                if (daMainObject != null)
                {

                    //select Game Object Toggle
                    GUILayout.BeginArea(new Rect(10, 100, 300, 500));

                    GUILayout.BeginHorizontal();
                    texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/PosButtons/PosButton12.png", typeof(Texture2D));
                    // The arrow buttons step currSibling through the group's children and stop on
                    // a piece whose kind matches Trees.
                    if (GUILayout.Button(texture1, GUILayout.Width(30), GUILayout.Height(30))) SelectPrevious("Trees");
                    texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/PosButtons/PosButton14.png", typeof(Texture2D));
                    if (GUILayout.Button(texture1, GUILayout.Width(30), GUILayout.Height(30))) SelectNext("Trees");
                    EditorGUILayout.LabelField(daMainObject.transform.name);
                    GUILayout.EndHorizontal();

                    GUILayout.EndArea();

                    // A piece with child layers is still editable. After SaveTextureToFile it has
                    // no children and carries a single sprite, so AfterSaveMenu's flattened-piece
                    // tools are shown instead.
                    if (daMainObject.transform.childCount > 0)
                    {
                        // RANDOMIZE TREES
                        GUILayout.BeginArea(new Rect(10, 140, 300, 500));
                        texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_RandomTree.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                        {
                            RefreshPosition(daMainObject);
                            PosX = daMainObject.transform.localPosition.x;
                            PosY = daMainObject.transform.localPosition.y;
                            PosZ = daMainObject.transform.localPosition.z;

                            // Rebuilding keeps the piece's name and local position, but destroys
                            // the piece and its layers and makes a new empty object. SetParent
                            // appends that object as the group's last child, so its former place
                            // among the siblings is not kept.
                            tempString = daMainObject.transform.name;
                            DestroyImmediate(daMainObject);
                            daMainObject = new GameObject(tempString);
                            daMainObject.transform.SetParent(daSubParent.transform, false);
                            daMainObject.transform.localPosition = new Vector3(PosX, PosY, PosZ);

                            GenerateObjectName("treeRoots", true, true, "N", "H", 1, "01", "BasicRoots");
                            CreateElement(theCreationFileName, mainPath, 0, 0, 0, 1, 1, 1);

                            // On rebuild the top-only chance is one in two, where the generate
                            // button uses one in five.
                            if (UnityEngine.Random.value > 0.5f)
                            {
                                GenerateObjectName("treeTop", true, true, "N", "H", 1, "01", "01");
                                CreateElement(theCreationFileName, mainPath, 0, 10.235f, 0, 1, 1, 1);
                            }
                            else
                            {
                                GenerateObjectName("treeTop", true, true, "N", "H", 1, "01", "01");
                                CreateElement(theCreationFileName, mainPath, 0, 10.235f, 1, 1, 1, 1);
                                tempString = theCreationFileName.Substring(8, 2);
                                for (int i = 1; i < 10; ++i)
                                {
                                    tempStringTwo = "0" + i;
                                    GenerateObjectName("treeLeavesBulk", true, true, "S", "H", 1, tempString, tempStringTwo);
                                    FindIfAssetIsAvailable(theCreationFileName, mainPath);
                                    if (assetCheckBool)
                                        if (UnityEngine.Random.value > 0.2f)
                                            CreateElement(theCreationFileName, mainPath, 0, 10.2f, 0 - i, 1, 1, 1);
                                }
                            }
                        }
                        GUILayout.EndArea();

                        // RANDOMIZE LEAVES
                        GUILayout.BeginArea(new Rect(10, 190, 300, 500));
                        texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_RandomLeaves.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                        {
                            // Leaf rebuild: removes the current leaf layers and adds new ones for
                            // the piece's existing top.
                            if (daMainObject != null)
                            {
                                PosX = daMainObject.transform.localPosition.x;
                                PosY = daMainObject.transform.localPosition.y;
                                PosZ = daMainObject.transform.localPosition.z;

                                if (daMainObject.transform.childCount > 0)
                                {
                                    for (int i = 0; i < daMainObject.transform.childCount; ++i)
                                    {
                                        // Layer names are the generated file names, so characters
                                        // 12 and 13 hold the part code. HPFD_TTP03N_BG0102HN_0
                                        // gives BG for a leaf layer, while a roots name gives BR;
                                        // only BG layers are removed.
                                        tempString = daMainObject.transform.GetChild(i).name.Substring(12, 2);
                                        if (tempString == "BG")
                                        {
                                            DestroyImmediate(daMainObject.transform.GetChild(i).gameObject);
                                            // Destroying a child shifts the later ones down one
                                            // index, so the index is rewound instead of just
                                            // moving on.
                                            i = 0;
                                        }
                                    }
                                }

                                // Reads the design digits from the first child whose sprite name
                                // has TTP at characters 5 to 7, so the new leaves are looked up
                                // for the same top. A sprite named HPFD_TTP02N_BR0101HN_0 sets
                                // tempString to 02; leaf sprites share that prefix and digits, so
                                // either kind gives the same value.
                                for (int i = 0; i < daMainObject.transform.childCount; ++i)
                                    if (daMainObject.transform.GetChild(i).GetComponent<SpriteRenderer>())
                                        if (daMainObject.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.name.Substring(5, 3) == "TTP")
                                        {
                                            tempString = daMainObject.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.name.Substring(8, 2);
                                            break;
                                        }

                                // Same leaf pass as on generate: variants 01 to 09 at y 10.2 and z
                                // -1 to -9.
                                for (int i = 1; i < 10; ++i)
                                {
                                    tempStringTwo = "0" + i;
                                    GenerateObjectName("treeLeavesBulk", true, true, "S", "H", 1, tempString, tempStringTwo);
                                    FindIfAssetIsAvailable(theCreationFileName, mainPath);
                                    if (assetCheckBool)
                                        if (UnityEngine.Random.value > 0.2f)
                                            CreateElement(theCreationFileName, mainPath, 0, 10.2f, 0 - i, 1, 1, 1);
                                }
                            }

                            RefreshPosition(daMainObject);

                        }
                        GUILayout.EndArea();

                        // RANDOMIZE ROOTS
                        GUILayout.BeginArea(new Rect(10, 240, 300, 500));
                        texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_RandomRoots.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                        {
                            if (daMainObject != null)
                            {
                                PosX = daMainObject.transform.localPosition.x;
                                PosY = daMainObject.transform.localPosition.y;
                                PosZ = daMainObject.transform.localPosition.z;

                                // Roots rebuild: removes layers with TRT at characters 5 to 7 of
                                // their names, rewinding after each removal, and then adds one new
                                // roots layer at the piece origin.
                                if (daMainObject.transform.childCount > 0)
                                {
                                    for (int i = 0; i < daMainObject.transform.childCount; ++i)
                                    {
                                        tempString = daMainObject.transform.GetChild(i).name.Substring(5, 3);
                                        if (tempString == "TRT")
                                        {
                                            DestroyImmediate(daMainObject.transform.GetChild(i).gameObject);
                                            i = 0;
                                        }
                                    }
                                }

                                GenerateObjectName("treeRoots", true, true, "N", "H", 1, "01", "BasicRoots");
                                CreateElement(theCreationFileName, mainPath, 0, 0, 0, 1, 1, 1);

                            }
                            RefreshPosition(daMainObject);

                        }
                        GUILayout.EndArea();

                        GUILayout.BeginArea(new Rect(10, 310, 300, 500));
                        EditorGUILayout.LabelField("Saving to texture may take time");
                        texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_SaveTexture.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                        {

                            // All save buttons share this rule. A name longer than 20 characters
                            // means the piece was saved before under a 21-character name; if a
                            // prefab by that name still exists, the old images are deleted and the
                            // piece is saved again under the same name. Otherwise the name becomes
                            // its first 11 characters plus a ten-digit yyddHHmmss UTC stamp, such
                            // as HPFD_Trees_ plus ten digits, which is exactly 21 characters.
                            assetCheckBool = false;
                            if (daMainObject.transform.name.Length > 20)
                                FindIfAssetIsAvailable(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/Prefab");

                            if (assetCheckBool)
                            {
                                // Removes the images found under that name in SavedImages, so the
                                // save writes fresh files.
                                DeleteAssetsWithName(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/SavedImages");
                                // Trees are painted onto a 2048 by 2048 canvas before cropping.
                                SaveTextureToFile(daMainObject.transform.name.Substring(0, 21), 2048, 2048);
                            }
                            else
                                SaveTextureToFile(daMainObject.transform.name.Substring(0, 11) + DateTime.UtcNow.ToString("yyddHHmmss"), 2048, 2048);

                            // Selects the flattened replacement when auto-select is on.
                            RefreshPosition(daMainObject);

                        }
                        GUILayout.EndArea();

                        // Change Scene Scale
                        GUILayout.BeginArea(new Rect(10, 390, 200, 500));
                        EditorGUILayout.LabelField("Trees Gobal Scale:");
                        // The slider sets the group's x and y scale together and keeps z at 1. It
                        // writes the scale on every GUI event, not only when the value changes.
                        daSubParentScale = EditorGUILayout.Slider(daSubParentScale, 0.01f, 1);
                        daSubParent.transform.localScale = new Vector3(daSubParentScale, daSubParentScale, 1);
                        GUILayout.EndArea();
                    }
                    else
                    {
                        // The current tree is flattened, so the saved-image tools are shown.
                        AfterSaveMenu();
                    }

                }
                else
                {
                    // With no piece current, takes the first tree piece in the group; its controls
                    // appear from the next GUI event.
                    if (daSubParent.transform.childCount > 0)
                    {
                        for (int i = 0; i < daSubParent.transform.childCount; ++i)
                            if (daSubParent.transform.GetChild(i).name.Substring(5, 4) == "Tree")
                            {
                                daMainObject = daSubParent.transform.GetChild(i).gameObject;
                                break;
                            }
                    }
                }

                GUI.EndScrollView();
                // Back is drawn outside the scroll view, 70 pixels above the bottom of the window,
                // so it stays visible while the page scrolls.
                GUILayout.BeginArea(new Rect(20, Screen.height - 70, 300, 500));
                if (GUILayout.Button(buttonBack, GUILayout.Width(145), GUILayout.Height(45)))
                {
                    runOnceBool = true;

                    wizardPage = 0;
                }
                GUILayout.EndArea();

                break;

            // Plants page: same layout as the tree page, with one randomize action and a 1024 by
            // 1024 save canvas.
            case 2: // Plants Menu
                    //////////////////////////////////////////////////////////////////////////////////////
                    //                     PLANTS MENU
                    ////////////////////////////////////////////////////////////////////////////////////// 

                scrollPosition = GUI.BeginScrollView(new Rect(10, 0, Screen.width - 10, Screen.height - 80), scrollPosition, new Rect(0, 0, 120, 550));

                GUILayout.BeginArea(new Rect(10, 10, 250, 500));
                EditorGUILayout.LabelField("Buy Full version from the asset store");
                EditorGUILayout.LabelField("for more designs and features");
                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(10, 50, 300, 500));
                texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_GenPlant.psd", typeof(Texture2D));
                if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                {

                    // With nothing selected, plant pieces start at (-3, -3), since 5 is added to
                    // the default x.
                    GenerateButtonPress("Plant", -8, -3);

                    // Generate Types
                    tempInt = UnityEngine.Random.Range(1, 5);

                    // Makes 1 to 4 layers, as Range(1, 5) excludes 5. The first plant sits at the
                    // origin at full size; each later one is shifted right by 0 to 1 unit and
                    // scaled to 0.3 to 1 of its width and height independently.
                    // GenerateObjectName's plants case ignores stringOne, so tempString has no
                    // effect here, and each layer draws its own design.
                    for (int i = 0; i < tempInt; ++i)
                    {
                        GenerateObjectName("plants", true, true, "S", "H", 1, tempString, "01");
                        if (i == 0)
                            CreateElement(theCreationFileName, mainPath, 0, 0, 0, 1, 1, 1);
                        else
                            CreateElement(theCreationFileName, mainPath, UnityEngine.Random.Range(0f, 1f), 0, 0, UnityEngine.Random.Range(0.3f, 1), UnityEngine.Random.Range(0.3f, 1), 1);
                    }
                    RefreshPosition(daMainObject);

                }
                GUILayout.EndArea();

                if (daMainObject)
                {

                    //select Game Object Toggle
                    GUILayout.BeginArea(new Rect(10, 100, 300, 500));
                    GUILayout.BeginHorizontal();
                    texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/PosButtons/PosButton12.png", typeof(Texture2D));
                    if (GUILayout.Button(texture1, GUILayout.Width(30), GUILayout.Height(30))) SelectPrevious("Plant");
                    texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/PosButtons/PosButton14.png", typeof(Texture2D));
                    if (GUILayout.Button(texture1, GUILayout.Width(30), GUILayout.Height(30))) SelectNext("Plant");
                    EditorGUILayout.LabelField(daMainObject.transform.name);
                    GUILayout.EndHorizontal();

                    GUILayout.EndArea();

                    if (daMainObject.transform.childCount > 0)
                    {
                        // RANDOMIZE
                        GUILayout.BeginArea(new Rect(10, 150, 300, 500));
                        texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_RandomPlant.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                        {
                            PosX = daMainObject.transform.localPosition.x;
                            PosY = daMainObject.transform.localPosition.y;
                            PosZ = daMainObject.transform.localPosition.z;

                            // Rebuilds the plant with the same name and local position as a new
                            // object at the end of the group, with a fresh set of 1 to 4 layers.
                            tempString = daMainObject.transform.name;
                            DestroyImmediate(daMainObject);
                            daMainObject = new GameObject(tempString);
                            daMainObject.transform.SetParent(daSubParent.transform, false);
                            daMainObject.transform.localPosition = new Vector3(PosX, PosY, PosZ);

                            // Generate Types
                            tempInt = UnityEngine.Random.Range(1, 5);

                            for (int i = 0; i < tempInt; ++i)
                            {
                                GenerateObjectName("plants", true, true, "S", "H", 1, "01", "01");

                                if (i == 0)
                                    CreateElement(theCreationFileName, mainPath, 0, 0, 0, 1, 1, 1);
                                else
                                    CreateElement(theCreationFileName, mainPath, UnityEngine.Random.Range(0f, 1f), 0, 0, UnityEngine.Random.Range(0.3f, 1), UnityEngine.Random.Range(0.3f, 1), 1);
                            }

                            RefreshPosition(daMainObject);
                        }
                        GUILayout.EndArea();

                        GUILayout.BeginArea(new Rect(10, 220, 300, 500));
                        EditorGUILayout.LabelField("Saving to texture may take time");
                        texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_SaveTexture.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                        {
                            assetCheckBool = false;
                            if (daMainObject.transform.name.Length > 20)
                                FindIfAssetIsAvailable(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/Prefab");

                            if (assetCheckBool)
                            {
                                DeleteAssetsWithName(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/SavedImages");
                                // Plants use a 1024 by 1024 canvas, half the side length that
                                // trees and rocks use.
                                SaveTextureToFile(daMainObject.transform.name.Substring(0, 21), 1024, 1024);
                            }
                            else
                                SaveTextureToFile(daMainObject.transform.name.Substring(0, 11) + DateTime.UtcNow.ToString("yyddHHmmss"), 1024, 1024);

                            RefreshPosition(daMainObject);

                        }
                        GUILayout.EndArea();

                        // Change Scene Scale
                        GUILayout.BeginArea(new Rect(10, 300, 200, 500));
                        EditorGUILayout.LabelField("Plants Gobal Scale:");
                        // Same group scale slider as on the tree page, applied to the PLANTS
                        // group.
                        daSubParentScale = EditorGUILayout.Slider(daSubParentScale, 0.01f, 1);
                        daSubParent.transform.localScale = new Vector3(daSubParentScale, daSubParentScale, 1);
                        GUILayout.EndArea();
                    }
                    else
                    {
                        AfterSaveMenu();
                    }
                }
                else
                {
                    // With no piece current, takes the first plant piece in the group.
                    if (daSubParent.transform.childCount > 0)
                    {
                        for (int i = 0; i < daSubParent.transform.childCount; ++i)
                            if (daSubParent.transform.GetChild(i).name.Substring(5, 5) == "Plant")
                            {
                                daMainObject = daSubParent.transform.GetChild(i).gameObject;
                                break;
                            }
                    }
                }

                GUI.EndScrollView();
                GUILayout.BeginArea(new Rect(20, Screen.height - 70, 300, 500));
                if (GUILayout.Button(buttonBack, GUILayout.Width(145), GUILayout.Height(45)))
                {
                    runOnceBool = true;

                    wizardPage = 0;
                }
                GUILayout.EndArea();
                break;

            // Rocks page: same layout as the plants page, with rock layers reordered as they are
            // made.
            case 3: // Rocks Menu
                    //////////////////////////////////////////////////////////////////////////////////////
                    //                     ROCKS MENU
                    ////////////////////////////////////////////////////////////////////////////////////// 

                scrollPosition = GUI.BeginScrollView(new Rect(10, 0, Screen.width - 10, Screen.height - 80), scrollPosition, new Rect(0, 0, 120, 550));

                GUILayout.BeginArea(new Rect(10, 10, 300, 500));
                EditorGUILayout.LabelField("Buy Full version from the asset store");
                EditorGUILayout.LabelField("for more designs and features");
                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(10, 50, 300, 500));
                texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_GenRocks.psd", typeof(Texture2D));
                if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                {

                    // Like plants, rock pieces start at (-3, -3) when nothing is selected.
                    GenerateButtonPress("Rocks", -8, -3);

                    tempInt = UnityEngine.Random.Range(1, 5);

                    // One set code, 01 or 02, is chosen per piece and passed as stringOne. All
                    // rocks in a piece come from the same set, while each layer still draws its
                    // own design number.
                    if (UnityEngine.Random.value > 0.5f)
                        tempStringTwo = "01";
                    else
                        tempStringTwo = "02";

                    for (int i = 0; i < tempInt; ++i)
                    {
                        GenerateObjectName("rocks", true, true, "N", "H", 1, tempStringTwo, "01");
                        // The first rock sits at the origin. Later ones are shifted 0 to 3 units
                        // right and 0 to 1 up, at z equal to their index, and every rock is scaled
                        // 0.5 to 1 in width and height independently.
                        if (i == 0)
                            CreateElement(theCreationFileName, mainPath, 0, 0, 0, UnityEngine.Random.Range(0.5f, 1f), UnityEngine.Random.Range(0.5f, 1f), 1);
                        else
                            CreateElement(theCreationFileName, mainPath, UnityEngine.Random.Range(0f, 3f), UnityEngine.Random.value, i, UnityEngine.Random.Range(0.5f, 1f), UnityEngine.Random.Range(0.5f, 1f), 1);

                        // Moves the newest layer to child index 0, so the child order ends up
                        // reversed: rocks made A, B, C end as C, B, A. SaveTextureToFile blends
                        // children in index order, so A, the first rock made, covers the others in
                        // the saved image.
                        daCurrLayerObj.transform.SetSiblingIndex(0);
                    }
                    RefreshPosition(daMainObject);
                }
                GUILayout.EndArea();

                if (daMainObject)
                {

                    //select Game Object Toggle
                    GUILayout.BeginArea(new Rect(10, 100, 300, 500));
                    GUILayout.BeginHorizontal();
                    texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/PosButtons/PosButton12.png", typeof(Texture2D));
                    if (GUILayout.Button(texture1, GUILayout.Width(30), GUILayout.Height(30))) SelectPrevious("Rocks");
                    texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/PosButtons/PosButton14.png", typeof(Texture2D));
                    if (GUILayout.Button(texture1, GUILayout.Width(30), GUILayout.Height(30))) SelectNext("Rocks");
                    EditorGUILayout.LabelField(daMainObject.transform.name);
                    GUILayout.EndHorizontal();

                    GUILayout.EndArea();

                    if (daMainObject.transform.childCount > 0)
                    {

                        // RANDOMIZE ROCKS
                        GUILayout.BeginArea(new Rect(10, 150, 300, 500));
                        texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_RandomRocks.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                        {
                            PosX = daMainObject.transform.localPosition.x;
                            PosY = daMainObject.transform.localPosition.y;
                            PosZ = daMainObject.transform.localPosition.z;

                            tempString = daMainObject.transform.name;
                            DestroyImmediate(daMainObject);
                            daMainObject = new GameObject(tempString);
                            daMainObject.transform.SetParent(daSubParent.transform, false);
                            daMainObject.transform.localPosition = new Vector3(PosX, PosY, PosZ);

                            // The rebuild draws Range(2, 5) and loops while i <= tempInt, so it
                            // makes 3 to 5 rocks where the generate button makes 1 to 4.
                            tempInt = UnityEngine.Random.Range(2, 5);

                            tempFloatTwo = 0;

                            if (UnityEngine.Random.value > 0.5f)
                                tempStringTwo = "01";
                            else
                                tempStringTwo = "02";

                            for (int i = 0; i <= tempInt; ++i)
                            {
                                GenerateObjectName("rocks", true, true, "N", "H", 1, tempStringTwo, "01");

                                if (i == 0)
                                    CreateElement(theCreationFileName, mainPath, 0, 0, 0, UnityEngine.Random.Range(0.5f, 1f), UnityEngine.Random.Range(0.5f, 1f), 1);
                                else
                                    CreateElement(theCreationFileName, mainPath, UnityEngine.Random.Range(0f, 3f), UnityEngine.Random.value, i, UnityEngine.Random.Range(0.5f, 1f), UnityEngine.Random.Range(0.5f, 1f), 1);
                                
                                daCurrLayerObj.transform.SetSiblingIndex(0);
                            }
                            RefreshPosition(daMainObject);
                        }
                        GUILayout.EndArea();

                        GUILayout.BeginArea(new Rect(10, 220, 300, 500));
                        EditorGUILayout.LabelField("Saving to texture may take time");
                        texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_SaveTexture.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                        {
                            assetCheckBool = false;
                            if (daMainObject.transform.name.Length > 20)
                                FindIfAssetIsAvailable(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/Prefab");

                            if (assetCheckBool)
                            {
                                DeleteAssetsWithName(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/SavedImages");
                                // Rocks use the same 2048 by 2048 canvas as trees.
                                SaveTextureToFile(daMainObject.transform.name.Substring(0, 21), 2048, 2048);
                            }
                            else
                                SaveTextureToFile(daMainObject.transform.name.Substring(0, 11) + DateTime.UtcNow.ToString("yyddHHmmss"), 2048, 2048);

                            RefreshPosition(daMainObject);
                        }
                        GUILayout.EndArea();

                        // Change Scene Scale
                        GUILayout.BeginArea(new Rect(10, 300, 200, 500));
                        EditorGUILayout.LabelField("Rocks Gobal Scale:");
                        // Same group scale slider, applied to the ROCKS group.
                        daSubParentScale = EditorGUILayout.Slider(daSubParentScale, 0.01f, 1);
                        daSubParent.transform.localScale = new Vector3(daSubParentScale, daSubParentScale, 1);
                        GUILayout.EndArea();
                    }

                    else
                    {
                        AfterSaveMenu();
                    }
                }
                else
                {
                    // With no piece current, takes the first rock piece in the group.
                    if (daSubParent.transform.childCount > 0)
                    {
                        for (int i = 0; i < daSubParent.transform.childCount; ++i)
                            if (daSubParent.transform.GetChild(i).name.Substring(5, 5) == "Rocks")
                            {
                                daMainObject = daSubParent.transform.GetChild(i).gameObject;
                                break;
                            }
                    }
                }

                GUI.EndScrollView();
                GUILayout.BeginArea(new Rect(20, Screen.height - 70, 300, 500));
                if (GUILayout.Button(buttonBack, GUILayout.Width(145), GUILayout.Height(45)))
                {
                    runOnceBool = true;

                    wizardPage = 0;
                }
                GUILayout.EndArea();
                break;

            // Settings page: root scale, the auto-select toggle and the way into save-all.
            // Preferences are written when leaving with Back or entering save-all.
            case 4: // Settings Menu
                    //////////////////////////////////////////////////////////////////////////////////////
                    //                     SETTINGS MENU
                    ////////////////////////////////////////////////////////////////////////////////////// 

                scrollPosition = GUI.BeginScrollView(new Rect(10, 0, Screen.width - 10, Screen.height - 80), scrollPosition, new Rect(0, 0, 120, 300));

                //Scene Scale Slider
                GUILayout.BeginArea(new Rect(10, 30, 200, 500));
                EditorGUILayout.LabelField("Gobal Scale:");
                // Scales the whole ForestDesigner root in x and y, on top of each group's own
                // scale.
                HPFDglobalScale = EditorGUILayout.Slider(HPFDglobalScale, 0.01f, 1);
                HPFDparent.transform.localScale = new Vector3(HPFDglobalScale, HPFDglobalScale, 1);
                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(10, 130, 300, 500));
                // The toggle changes only autoSelectBool. RefreshPosition keeps reading
                // autoSelectGameObject, which is updated when Back is pressed.
                autoSelectBool = EditorGUI.Toggle(new Rect(0, 5, position.width, 20), "Auto Select Game Object", autoSelectBool);

                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(10, 180, 300, 500));
                texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_SaveAllTextures.psd", typeof(Texture2D));
                if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                {
                    //Save quality
                    PlayerPrefs.SetInt("HPFDdefaultQualityInt", defaultQualityInt);
                    // Saves the quality choice and opens the confirmation page instead of saving
                    // at once.
                    wizardPage = 5;
                }
                GUILayout.EndArea();

                GUI.EndScrollView();
                GUILayout.BeginArea(new Rect(20, Screen.height - 70, 300, 500));
                if (GUILayout.Button(buttonBack, GUILayout.Width(145), GUILayout.Height(45)))
                {
                    // The toggle is stored as 1 for on and 2 for off, not 0, because the start-up
                    // block reads 0 as a missing key.
                    if (autoSelectBool)
                    {
                        PlayerPrefs.SetInt("HPFDautoSelectGameObject", 1);
                        autoSelectGameObject = 1;
                    }
                    else
                    {
                        PlayerPrefs.SetInt("HPFDautoSelectGameObject", 2);
                        autoSelectGameObject = 2;
                    }
                    runOnceBool = true;

                    // The quality value is written back as well, so the start-up block reloads the
                    // same choice.
                    PlayerPrefs.SetInt("HPFDdefaultQualityInt", defaultQualityInt);
                    wizardPage = 0;
                }
                GUILayout.EndArea();

                break;

            // Save-all confirmation: shows a warning image and, on confirm, flattens the layered
            // pieces under the root.
            case 5: // Save All Textures Menu
                scrollPosition = GUI.BeginScrollView(new Rect(10, 0, Screen.width - 10, Screen.height - 80), scrollPosition, new Rect(0, 0, 120, 300));

                EditorGUI.DrawPreviewTexture(new Rect(10, 30, 200, 200), (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_SaveAllWarning.psd", typeof(Texture2D)));

                GUILayout.BeginArea(new Rect(10, 250, 300, 500));
                texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_SaveAllTextures.psd", typeof(Texture2D));
                if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                {

                    // Walks each group under the root and each piece in it. daSubParent and
                    // daMainObject are pointed at them in turn, because SaveTextureToFile works on
                    // those fields.
                    for (int i = 0; i < HPFDparent.transform.childCount; ++i)
                    {
                        daSubParent = HPFDparent.transform.GetChild(i).gameObject;

                        for (int j = 0; j < daSubParent.transform.childCount; ++j)
                        {
                            daMainObject = daSubParent.transform.GetChild(j).gameObject;

                            // Only pieces that still have layers are saved; flattened ones are
                            // left alone. SaveTextureToFile puts the flattened replacement at the
                            // same child index, so j still leads to the next piece after a save.
                            if (daMainObject.transform.childCount > 0)
                            {
                                assetCheckBool = false;
                                if (daMainObject.transform.name.Length > 20)
                                    FindIfAssetIsAvailable(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/Prefab");

                                if (assetCheckBool)
                                {
                                    DeleteAssetsWithName(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/SavedImages");
                                    SaveTextureToFile(daMainObject.transform.name.Substring(0, 21), 2048, 2048);
                                }
                                else
                                    SaveTextureToFile(daMainObject.transform.name.Substring(0, 11) + DateTime.UtcNow.ToString("yyddHHmmss"), 2048, 2048);
                            }
                            if (daMainObject.transform.childCount > 0)
                                --j;
                        }
                    }
                    // Returns to settings when the pass ends; daSubParent and daMainObject are
                    // left on the last group and piece visited.
                    wizardPage = 4;
                }
                GUILayout.EndArea();

                GUI.EndScrollView();
                GUILayout.BeginArea(new Rect(20, Screen.height - 70, 300, 500));
                if (GUILayout.Button(buttonBack, GUILayout.Width(145), GUILayout.Height(45)))
                {
                    // Back returns to settings rather than the main menu, with the start-up block
                    // armed for when page 0 is next shown.
                    runOnceBool = true;
                    wizardPage = 4;
                }
                GUILayout.EndArea();
                break;

        }

    }

    /// <summary>
    /// Adds one sprite layer under daMainObject for each asset FindAssets matches for daImageName
    /// in daAssetPath. With no match it adds nothing, and daCurrLayerObj keeps the layer made
    /// before. Position and scale are taken as local values of the piece.
    /// </summary>
    public void CreateElement(string daImageName, string daAssetPath, float daPosX, float daPosY, float daPosZ, float daScaleX, float daScaleY, float daScaleZ)
    {
        string[] guids = AssetDatabase.FindAssets(daImageName, new[] { daAssetPath });
        foreach (string guid in guids)
        {
            Texture2D texture = (Texture2D)AssetDatabase.LoadAssetAtPath(AssetDatabase.GUIDToAssetPath(guid), typeof(Texture2D));
            string spritePath = AssetDatabase.GUIDToAssetPath(guid);
            // The layer takes the search name, not the matched asset's name, and that is the name
            // the part-code checks on the tree page read.
            daCurrLayerObj = new GameObject(daImageName);
            // Set while the layer is still at the scene root, where local equals world. SetParent
            // with worldPositionStays false then keeps these numbers as local values under the
            // piece, so y 10.235 is measured from the piece origin.
            daCurrLayerObj.transform.localPosition = new Vector3(daPosX, daPosY, daPosZ);
            daCurrLayerObj.transform.localScale = new Vector3(daScaleX, daScaleY, daScaleZ);

            daCurrLayerObj.AddComponent<SpriteRenderer>();
            // The sprite is loaded from the matched asset's own path.
            daCurrLayerObj.GetComponent<SpriteRenderer>().sprite = (Sprite)AssetDatabase.LoadAssetAtPath(spritePath, typeof(Sprite));
            daCurrLayerObj.transform.SetParent(daMainObject.transform, false);
        }
        // Marks the open scenes dirty, so the editor offers to save the new layers.
        EditorSceneManager.MarkAllScenesDirty();
    }

    /// <summary>
    /// Reports through assetCheckBool rather than a return value: the flag is true when FindAssets
    /// matches at least one asset for the name in the folder. tempStringThree starts at the
    /// sentinel nil and ends on the path of the last match.
    /// </summary>
    public void FindIfAssetIsAvailable(string daAssetName, string daAssetPath)
    {
        tempStringThree = "nil";
        assetCheckBool = false;

        string[] guids = AssetDatabase.FindAssets(daAssetName, new[] { daAssetPath });
        foreach (string guid in guids)
            tempStringThree = AssetDatabase.GUIDToAssetPath(guid);

        if (tempStringThree != "nil")
            assetCheckBool = true;

    }

    /// <summary>
    /// Same check, written to assetCheckBool2, so GenerateObjectName and AfterSaveMenu do not
    /// overwrite the flag the page buttons read.
    /// </summary>
    public void FindIfAssetIsAvailable2(string daAssetName, string daAssetPath)
    {
        tempStringThree = "nil";
        assetCheckBool2 = false;

        string[] guids = AssetDatabase.FindAssets(daAssetName, new[] { daAssetPath });
        foreach (string guid in guids)
            tempStringThree = AssetDatabase.GUIDToAssetPath(guid);

        if (tempStringThree != "nil")
            assetCheckBool2 = true;

    }

    /// <summary>
    /// Deletes every asset FindAssets matches for the name in the folder; with no match it does
    /// nothing.
    /// </summary>
    public void DeleteAssetsWithName(string daAssetName, string daAssetPath)
    {
        tempStringThree = "nil";

        string[] guids = AssetDatabase.FindAssets(daAssetName, new[] { daAssetPath });
        foreach (string guid in guids)
        {
            tempStringThree = AssetDatabase.GUIDToAssetPath(guid);

            if (tempStringThree != "nil")
                AssetDatabase.DeleteAsset(AssetDatabase.GUIDToAssetPath(guid));
        }
    }

    /// <summary>
    /// Copies the object's local position into PosX, PosY and PosZ for callers that place objects
    /// from it, and removes placeholder layers. It also selects the object when
    /// autoSelectGameObject is 1, and clears prefabCheckBool so AfterSaveMenu looks up the prefab
    /// again.
    /// </summary>
    public void RefreshPosition(GameObject PointObject)
    {
        PosX = PointObject.transform.localPosition.x;
        PosY = PointObject.transform.localPosition.y;
        PosZ = PointObject.transform.localPosition.z;

        for (int i = 0; i < PointObject.transform.childCount; ++i)
            if (PointObject.transform.GetChild(i).name == "blankimage4test_0")
            {
                DestroyImmediate(PointObject.transform.GetChild(i).gameObject);
                // Steps back after a removal, because the next child has moved into index i.
                --i;
            }

        if (autoSelectGameObject == 1)
            Selection.activeGameObject = PointObject;

        prefabCheckBool = false;
    }

    /// <summary>
    /// Builds the asset name for one part kind and the folder to search, and leaves them in
    /// theCreationFileName and mainPath. When no asset by that name exists there, both are replaced
    /// by the placeholder image's name and folder. daRandomizer true draws a random design, and
    /// every call in this class passes true. When false, the design steps forward or back from
    /// currDesignNum, but currDesignNum is a value parameter, so the step is not returned.
    /// </summary>
    public void GenerateObjectName(string daObjectName, bool daRandomizer, bool nextDesign, string theSeason, string daQuality, int currDesignNum, string stringOne, string stringTwo)
    {
        int designNum = 0;
        string designString = null;
        // folderSeason is fixed at N and sets both the folder suffix and the letter before the _0
        // ending. theSeason, from the caller, is the letter after the design digits.
        string folderSeason = "N";

        switch (daObjectName)
        {

            case "treeRoots":
                mainPath = HPFDpath + "/Modular/Trees_" + folderSeason;

                // Range with int bounds excludes the upper one, so numOfTreeRoots 6 gives 1 to 5.
                if (daRandomizer)
                    designNum = UnityEngine.Random.Range(1, numOfTreeRoots);
                else
                {
                    // Sequential stepping wraps within 1 to count minus one. With numOfTreeRoots
                    // 6, next from 5 gives 6, which wraps to 1, and previous from 1 gives 0, which
                    // wraps to 5.
                    if (nextDesign)
                    {
                        currDesignNum = currDesignNum + 1;
                        if (currDesignNum >= numOfTreeRoots)
                            currDesignNum = 1;
                    }
                    else
                    {
                        currDesignNum = currDesignNum - 1;
                        if (currDesignNum == 0)
                            currDesignNum = numOfTreeRoots - 1;
                    }
                    designNum = currDesignNum;
                }
                // Pads to two digits: 3 becomes 03, and 12 stays 12.
                if (designNum < 10)
                    designString = "0" + designNum;
                else
                    designString = "" + designNum;

                // With theSeason N, quality H and design 3, this gives HPFD_TRT03N_BR0101HN_0.
                theCreationFileName = "HPFD_TRT" + designString + theSeason + "_BR0101" + daQuality + folderSeason + "_0";
                break;

            case "treeTop":
                mainPath = HPFDpath + "/Modular/Trees_" + folderSeason;

                if (daRandomizer)
                    designNum = UnityEngine.Random.Range(1, numOfTreeTop);
                else
                {
                    if (nextDesign)
                    {
                        currDesignNum = currDesignNum + 1;
                        if (currDesignNum >= numOfTreeTop)
                            currDesignNum = 1;
                    }
                    else
                    {
                        currDesignNum = currDesignNum - 1;
                        if (currDesignNum == 0)
                            currDesignNum = numOfTreeTop - 1;
                    }
                    designNum = currDesignNum;
                }
                if (designNum < 10)
                    designString = "0" + designNum;
                else
                    designString = "" + designNum;

                // Design 2 gives HPFD_TTP02N_BR0101HN_0; the tree page reads characters 8 and 9 of
                // this name.
                theCreationFileName = "HPFD_TTP" + designString + theSeason + "_BR0101" + daQuality + folderSeason + "_0";
                break;

            case "treeLeavesBulk":
                mainPath = HPFDpath + "/Modular/Trees_" + folderSeason;

                if (daRandomizer)
                    designNum = UnityEngine.Random.Range(1, numOfTreeLeavesBulk);
                else
                {
                    if (nextDesign)
                    {
                        currDesignNum = currDesignNum + 1;
                        if (currDesignNum >= numOfTreeLeavesBulk)
                            currDesignNum = 1;
                    }
                    else
                    {
                        currDesignNum = currDesignNum - 1;
                        if (currDesignNum == 0)
                            currDesignNum = numOfTreeLeavesBulk - 1;
                    }
                    designNum = currDesignNum;
                }
                if (designNum < 10)
                    designString = "0" + designNum;
                else
                    designString = "" + designNum;

                // Leaves reuse the top's prefix, with stringOne as the top's design digits and
                // stringTwo as the variant. Top 02, variant 05, design 3 and season S give
                // HPFD_TTP02S_BG0503HN_0.
                theCreationFileName = "HPFD_TTP" + stringOne + theSeason + "_BG" + stringTwo + designString + daQuality + folderSeason + "_0";
                break;

            case "treeLeavesBranch":
                break;
            case "rocks":
                mainPath = HPFDpath + "/Modular/Rocks_" + folderSeason;

                if (daRandomizer)
                    designNum = UnityEngine.Random.Range(1, numOfRocks);
                else
                {
                    if (nextDesign)
                    {
                        currDesignNum = currDesignNum + 1;
                        if (currDesignNum >= numOfRocks)
                            currDesignNum = 1;
                    }
                    else
                    {
                        currDesignNum = currDesignNum - 1;
                        if (currDesignNum == 0)
                            currDesignNum = numOfRocks - 1;
                    }
                    designNum = currDesignNum;
                }
                if (designNum < 10)
                    designString = "0" + designNum;
                else
                    designString = "" + designNum;

                // stringOne is the rock set: set 01, design 3 and season N give
                // HPFD_RCK01N_MD0301HN_0.
                theCreationFileName = "HPFD_RCK" + stringOne + theSeason + "_MD" + designString + "01" + daQuality + folderSeason + "_0";
                break;

            case "plants":
                mainPath = HPFDpath + "/Modular/Plant_" + folderSeason;

                if (daRandomizer)
                    designNum = UnityEngine.Random.Range(1, numOfPlants);
                else
                {
                    if (nextDesign)
                    {
                        currDesignNum = currDesignNum + 1;
                        if (currDesignNum >= numOfPlants)
                            currDesignNum = 1;
                    }
                    else
                    {
                        currDesignNum = currDesignNum - 1;
                        if (currDesignNum == 0)
                            currDesignNum = numOfPlants - 1;
                    }
                    designNum = currDesignNum;
                }
                if (designNum < 10)
                    designString = "0" + designNum;
                else
                    designString = "" + designNum;

                // Plants have a fixed 01 after BSH, so stringOne and stringTwo are not used.
                // Design 4 and season S give HPFD_BSH01S_EV0401HN_0.
                theCreationFileName = "HPFD_BSH01" + theSeason + "_EV" + designString + "01" + daQuality + folderSeason + "_0";
                break;
        }
        // Check if the design exists
        FindIfAssetIsAvailable2(theCreationFileName, mainPath);
        // On a miss, the name and folder point at blankimage4test_0 in the wizard images folder. A
        // layer built from it carries that name, and RefreshPosition deletes layers with that
        // name.
        if (!assetCheckBool2)
        {
            theCreationFileName = "blankimage4test_0";
            mainPath = HPFDpath + "/Editor/WizardImages";

        }
    }

    /// <summary>
    /// Flattens daMainObject into one image. It stores the layered form as a prefab, paints each
    /// HPFD_ layer into a transparent canvas of the given size at 100 pixels per unit, crops to the
    /// painted pixels and writes a PNG to SavedImages. It then replaces the piece with a childless
    /// object that shows the result at the same child index. Callers must have set daMainObject and
    /// daSubParent, and the layers, or a childless piece itself, must carry sprites.
    /// </summary>
    public void SaveTextureToFile(string fileName, float daImageSizeX, float daImageSizeY)
    {
        //Save PrefabFile
        PosX = daMainObject.transform.localPosition.x;
        PosY = daMainObject.transform.localPosition.y;
        PosZ = daMainObject.transform.localPosition.z;

        if (!AssetDatabase.IsValidFolder(HPFDpath + "/Prefab"))
            AssetDatabase.CreateFolder(HPFDpath, "Prefab");

        // The prefab keeps the layered version, which AfterSaveMenu's Make Editable button brings
        // back by the same name.
        PrefabUtility.CreatePrefab(HPFDpath + "/Prefab/" + fileName + ".prefab", daMainObject);

        // The canvas is cleared to transparent first, because the crop later treats alpha 0 as
        // unpainted.
        Texture2D theTexture = new Texture2D((int)daImageSizeX, (int)daImageSizeY);
        for (int y = 0; y < theTexture.height; ++y)
        {
            for (int x = theTexture.width; x >= 0; --x)
                theTexture.SetPixel(x, y, new Color(0, 0, 0, 0));
        }


        // A piece with no children is treated as a single layer, and the loop then reads the piece
        // itself.
        int amountOfLayers = daMainObject.transform.childCount;
        if (amountOfLayers == 0)
            amountOfLayers = 1;

        for (int j = 0; j < amountOfLayers; ++j)
        {
            if (daMainObject.transform.childCount == 0)
                tempTransform = daMainObject.transform;
            else
                tempTransform = daMainObject.transform.GetChild(j);

            tempString = tempTransform.GetComponent<SpriteRenderer>().sprite.name;

            // Layers whose sprite name lacks the HPFD_ prefix are left out of the image.
            if (tempString.Substring(0, 5) == "HPFD_")
            {
                if (daMainObject.transform.childCount == 0)
                    daCurrLayerObj = daMainObject;
                else
                    daCurrLayerObj = daMainObject.transform.GetChild(j).gameObject;

                if (daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.height > 0)
                {
                    // Layer offsets become pixels at 100 per unit, matching the importer setting
                    // further down. A layer at y 10.235 starts 1023.5 pixels up.
                    float daPosX = daCurrLayerObj.transform.localPosition.x * 100;
                    float daPosY = daCurrLayerObj.transform.localPosition.y * 100;

                    int x3, y3;
                    x3 = 0;
                    // While an offset exceeds the layer texture's width, or its height in the next
                    // loop, it drops by that size: width 512 and offset 1200 end at 176. Offsets
                    // at or below the size, negative ones included, stay as they are.
                    for (; daPosX > daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.width; ++x3)
                        daPosX -= daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.width;

                    y3 = 0;
                    for (; daPosY > daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.height; ++y3)
                        daPosY -= daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.height;

                    // Using the reciprocal of the scale makes pixelX equal x times the scale, so
                    // at scale 0.5, source pixel 100 lands 50 pixels from the layer's offset.
                    float pixelSizeX = 1 / daCurrLayerObj.transform.localScale.x;
                    float pixelSizeY = 1 / daCurrLayerObj.transform.localScale.y;

                    // Visits the layer's source pixels, skipping row 0 and column 0, and paints
                    // only those with alpha above 0.
                    for (int y = 0; y < daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.height; ++y)
                        for (int x = 0; x < daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.width; ++x)
                            if (x != 0 && y != 0 && x != daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.width && y != daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.height)
                                if (daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.GetPixel(x, y).a > 0)
                                {
                                    Color theOriginalColour = daCurrLayerObj.GetComponent<SpriteRenderer>().sprite.texture.GetPixel(x, y);
                                    Color origColour = daCurrLayerObj.GetComponent<SpriteRenderer>().color;
                                    float pixelX = x / pixelSizeX;
                                    float pixelY = y / pixelSizeY;
                                    Mathf.Round(pixelX);
                                    Mathf.Round(pixelY);

                                    // Blend Image
                                    Color above = theTexture.GetPixel((int)(daPosX + pixelX), (int)(daPosY + pixelY));
                                    // Both colours are premultiplied by their alpha. The source is
                                    // then laid over what is already on the canvas, the sum is
                                    // divided back by the new alpha and tinted by the renderer
                                    // colour. Because children are blended in index order, later
                                    // children cover earlier ones.
                                    float afterAlpha = theOriginalColour.a + above.a * (1 - theOriginalColour.a);
                                    // Worked through: a source pixel of alpha 0.5 over an opaque
                                    // canvas pixel gives afterAlpha 0.5 + 1 × 0.5 = 1 and an equal
                                    // mix of both colours. Over a transparent canvas pixel it
                                    // gives alpha 0.5 and the source colour unchanged.
                                    Color after = (above * above.a * (1 - theOriginalColour.a) + theOriginalColour * theOriginalColour.a) / afterAlpha;
                                    after.a = afterAlpha;
                                    // Multiplying by the tint scales all four channels, alpha
                                    // included, so a white opaque tint leaves the blended pixel as
                                    // it is.
                                    after *= origColour;
                                    theTexture.SetPixel((int)(daPosX + pixelX), (int)(daPosY + pixelY), after);
                                }
                }
            }
        }
        // Uploads the composite; the bounds scans below read the same pixel data back with
        // GetPixel.
        theTexture.Apply(false);

        float newImageX, newImageY, oldImageX, oldImageY;
        newImageX = 0;
        newImageY = 0;
        // Finds the largest x and y that hold any visible pixel, starting from 0.
        for (int y = theTexture.height - 1; y >= 0; --y)
            for (int x = theTexture.width - 1; x >= 0; --x)
                if (theTexture.GetPixel(x, y).a > 0)
                {
                    if (x > newImageX)
                        newImageX = x;

                    if (y > newImageY)
                        newImageY = y;
                }

        oldImageX = theTexture.width;
        oldImageY = theTexture.height;
        // Finds the smallest x and y that hold any visible pixel, starting from the canvas size.
        for (int y = 0; y < theTexture.height; ++y)
            for (int x = 0; x < theTexture.width; ++x)
                if (theTexture.GetPixel(x, y).a > 0)
                {
                    if (x < oldImageX)
                        oldImageX = x;

                    if (y < oldImageY)
                        oldImageY = y;
                }

        // Turns the bounds into a size: visible pixels from x 100 to 349 give a width of 250.
        newImageX = (newImageX - oldImageX) + 1;
        newImageY = (newImageY - oldImageY) + 1;

        // Rounds each side up to a multiple of 4, so 250 becomes 252; the extra columns and rows
        // are copied from just past the crop box.
        for (; newImageX % 4 != 0;)
            newImageX += 1;

        for (; newImageY % 4 != 0;)
            newImageY += 1;

        Texture2D newImage = new Texture2D((int)newImageX, (int)newImageY);

        // Copies the crop box into the new image, starting at its lower left corner.
        for (int y = 0; y < newImage.height; ++y)
            for (int x = 0; x < newImage.width; ++x)
                newImage.SetPixel(x, y, theTexture.GetPixel((int)oldImageX + x, (int)oldImageY + y));

        newImage.Apply(false);
        byte[] bytes = newImage.EncodeToPNG();

        if (!AssetDatabase.IsValidFolder(HPFDpath + "/SavedImages"))
            AssetDatabase.CreateFolder(HPFDpath, "SavedImages");

        // The full-size image gets the _HQ suffix. With a 21-character piece name this makes a
        // 24-character name, the length AfterSaveMenu checks for before reading quality tags.
        var saveLocation = HPFDpath + "/SavedImages/" + fileName + "_HQ" + ".png";
        // FileMode.Create replaces any file of the same name. The Assets-relative path resolves
        // because the editor's working directory is the project folder.
        var file = File.Open(saveLocation, FileMode.Create);
        var dataBinaryWriter = new BinaryWriter(file);
        dataBinaryWriter.Write(bytes);
        file.Close();

        // Refresh makes the editor import the new file, which GetAtPath needs before it can return
        // an importer.
        AssetDatabase.Refresh();

        // Imported as a single readable sprite with a lower-left pivot at 100 pixels per unit. It
        // is readable because LowerQualityTexture and EffectGreyscale read its pixels, and 100
        // matches the offsets scaled by 100 above.
        TextureImporter textureIm = AssetImporter.GetAtPath(HPFDpath + "/SavedImages/" + fileName + "_HQ" + ".png") as TextureImporter;
        textureIm.wrapMode = TextureWrapMode.Clamp;
        textureIm.textureType = TextureImporterType.Sprite;
        textureIm.maxTextureSize = 2048;
        textureIm.spritePixelsPerUnit = 100;
        textureIm.filterMode = FilterMode.Bilinear;
        textureIm.isReadable = true;
        textureIm.spriteImportMode = SpriteImportMode.Single;
        textureIm.spritePivot = new Vector2(0, 0);

        // Reimports so the new settings take effect before the sprite is loaded below.
        AssetDatabase.ImportAsset(saveLocation, ImportAssetOptions.ForceUpdate);

        // The layered piece is replaced by an empty object named after the file at the same child
        // index, so Save All keeps its place in the group.
        int sibInt = daMainObject.transform.GetSiblingIndex();
        DestroyImmediate(daMainObject.gameObject);
        daMainObject = new GameObject(fileName);
        daMainObject.transform.SetParent(daSubParent.transform, false);
        daMainObject.transform.SetSiblingIndex(sibInt);
        // The offset is the crop origin plus half the crop size, in units: origin 100 and width
        // 252 add (100 + 126) / 100 = 2.26 to the saved x.
        oldImageX = (oldImageX + newImageX / 2) / 100;
        oldImageY = (oldImageY + newImageY / 2) / 100;
        daMainObject.transform.localPosition = new Vector3(oldImageX + PosX, oldImageY + PosY, PosZ);

        if (daMainObject.GetComponent<SpriteRenderer>() == null)
            daMainObject.AddComponent<SpriteRenderer>();

        // Picks the image the new object shows: 0 uses the _HQ file, 1 makes an _MQ file at half
        // size and 2 an _LQ file at a third. A value outside 0 to 2 leaves the sprite empty, which
        // AfterSaveMenu reports as its error label.
        switch (defaultQualityInt)
        {
            case 0:
                daMainObject.GetComponent<SpriteRenderer>().sprite = (Sprite)AssetDatabase.LoadAssetAtPath(HPFDpath + "/SavedImages/" + fileName + "_HQ" + ".png", typeof(Sprite));
                break;
            case 1:
                LowerQualityTexture(fileName + "_HQ", fileName + "_MQ", 2);
                daMainObject.GetComponent<SpriteRenderer>().sprite = (Sprite)AssetDatabase.LoadAssetAtPath(HPFDpath + "/SavedImages/" + fileName + "_MQ" + ".png", typeof(Sprite));
                break;
            case 2:
                LowerQualityTexture(fileName + "_HQ", fileName + "_LQ", 3);
                daMainObject.GetComponent<SpriteRenderer>().sprite = (Sprite)AssetDatabase.LoadAssetAtPath(HPFDpath + "/SavedImages/" + fileName + "_LQ" + ".png", typeof(Sprite));
                break;
        }

        EditorSceneManager.MarkAllScenesDirty();
    }

    /// <summary>
    /// Makes a smaller copy of a saved image. Each source pixel with alpha above 0.8 is written to
    /// (x / factor, y / factor), so later pixels overwrite earlier ones in the same target cell
    /// without averaging, and fainter pixels are dropped. The copy is imported at 100 / factor
    /// pixels per unit, so it shows at the same scene size: 252 pixels at 100 and 126 pixels at 50
    /// both span 2.52 units.
    /// </summary>
    public void LowerQualityTexture(string textureName, string saveFileName, float qualityFloat)
    {
        Sprite textureToDownload = (Sprite)AssetDatabase.LoadAssetAtPath(HPFDpath + "/SavedImages/" + textureName + ".png", typeof(Sprite));
        // If the source sprite cannot be loaded nothing is written, but the scenes are still
        // marked dirty.
        if (textureToDownload)
        {
            // Sizes truncate: a width of 250 divided by 3 gives 83.
            Texture2D newImage = new Texture2D((int)(textureToDownload.texture.width / qualityFloat), (int)(textureToDownload.texture.height / qualityFloat));

            for (int y = 0; y < newImage.height; ++y)
            {
                for (int x = newImage.width; x >= 0; --x)
                    newImage.SetPixel(x, y, new Color(0, 0, 0, 0));
            }

            if (textureToDownload.texture.height > 0)
            {
                for (int y = 0; y < textureToDownload.texture.height; ++y)
                    for (int x = 0; x < textureToDownload.texture.width; ++x)
                        if (textureToDownload.texture.GetPixel(x, y).a > 0.8f)
                        {
                            Color sColor = textureToDownload.texture.GetPixel(x, y);
                            newImage.SetPixel((int)(x / qualityFloat), (int)(y / qualityFloat), sColor);
                        }
            }
            newImage.Apply(false);
            byte[] bytes = newImage.EncodeToPNG();

            var saveLocation = HPFDpath + "/SavedImages/" + saveFileName + ".png";
            var file = File.Open(saveLocation, FileMode.Create);
            var dataBinaryWriter = new BinaryWriter(file);
            dataBinaryWriter.Write(bytes);
            file.Close();

            AssetDatabase.Refresh();

            TextureImporter textureIm = AssetImporter.GetAtPath(HPFDpath + "/SavedImages/" + saveFileName + ".png") as TextureImporter;
            textureIm.wrapMode = TextureWrapMode.Clamp;
            textureIm.textureType = TextureImporterType.Sprite;
            textureIm.maxTextureSize = 2048;
            textureIm.spritePixelsPerUnit = 100 / qualityFloat;
            textureIm.filterMode = FilterMode.Bilinear;
            textureIm.isReadable = true;
            textureIm.spriteImportMode = SpriteImportMode.Single;
            textureIm.spritePivot = new Vector2(0, 0);

            AssetDatabase.ImportAsset(saveLocation, ImportAssetOptions.ForceUpdate);
        }
        EditorSceneManager.MarkAllScenesDirty();
    }

    /// <summary>
    /// Creates the next empty piece of a kind under daSubParent and makes it daMainObject. Its
    /// number is one more than the count of children whose characters 5 to 9 match the kind, so
    /// with two Trees pieces present the new one is HPFD_Trees_3.
    /// </summary>
    public void GenerateButtonPress(string genObjName, float nullPosX, float nullPosY)
    {
        // Generate a new parent object, Position it and select it
        tempInt = 1;
        for (int i = 0; i < daSubParent.transform.childCount; ++i)
            if (daSubParent.transform.GetChild(i).name.Substring(5, 5) == genObjName)
                ++tempInt;

        daMainObject = new GameObject("HPFD_" + genObjName + "_" + tempInt);
        daMainObject.transform.SetParent(daSubParent.transform, false);

        // With nothing selected, RefreshPosition on the empty piece zeroes PosZ and may select it,
        // and the caller's defaults replace x and y. Otherwise the selected object's local
        // position is used, whatever its parent, and its placeholder layers are cleared.
        if (Selection.activeGameObject == null)
        {
            RefreshPosition(daMainObject);

            PosX = nullPosX;
            PosY = nullPosY;
        }
        else
            RefreshPosition(Selection.activeGameObject);

        // x always gets 5 added: a selection at (2, -3, 0) puts the new piece at (7, -3, 0).
        daMainObject.transform.localPosition = new Vector3(PosX + 5, PosY, PosZ);
    }

    /// <summary>
    /// Moves currSibling back one, wrapping to the last child below 0. A child of the wanted kind
    /// there becomes current; otherwise the search walks back toward index 0 and takes the first
    /// match, and daMainObject stays as it was if none is found. With children Trees_1, Plant_1,
    /// Trees_2 and currSibling 0, the step wraps to 2 and picks Trees_2.
    /// </summary>
    public void SelectPrevious(string daString)
    {
        --currSibling;
        if (currSibling < 0)
            currSibling = daSubParent.transform.childCount - 1;

        if (daSubParent.transform.GetChild((int)currSibling).name.Substring(5, 5) == daString)
            daMainObject = daSubParent.transform.GetChild((int)currSibling).gameObject;
        else
        {
            for (float i = currSibling; i >= 0; --i)
                if (daSubParent.transform.GetChild((int)i).name.Substring(5, 5) == daString)
                {
                    daMainObject = daSubParent.transform.GetChild((int)i).gameObject;
                    break;
                }
        }

        RefreshPosition(daMainObject);
    }

    /// <summary>
    /// Mirror of SelectPrevious: steps forward, wraps to 0 past the last child and searches toward
    /// the end. With the same three children and currSibling 0, it steps to Plant_1, and the
    /// forward search takes Trees_2.
    /// </summary>
    public void SelectNext(string daString)
    {
        ++currSibling;
        if (currSibling >= daSubParent.transform.childCount)
            currSibling = 0;

        if (daSubParent.transform.GetChild((int)currSibling).name.Substring(5, 5) == daString)
            daMainObject = daSubParent.transform.GetChild((int)currSibling).gameObject;
        else
        {
            for (float i = currSibling; i < daSubParent.transform.childCount; ++i)
                if (daSubParent.transform.GetChild((int)i).name.Substring(5, 5) == daString)
                {
                    daMainObject = daSubParent.transform.GetChild((int)i).gameObject;
                    break;
                }
        }

        RefreshPosition(daMainObject);
    }

    /// <summary>
    /// Makes a grey copy of a saved image under saveFileName, unless SavedImages already has an
    /// asset by that name. In either case it then shows saveFileName on the current piece.
    /// </summary>
    public void EffectGreyscale(string textureName, string saveFileName)
    {
        FindIfAssetIsAvailable(saveFileName, HPFDpath + "/SavedImages");
        if (!assetCheckBool)
        {
            Sprite textureToDownload = (Sprite)AssetDatabase.LoadAssetAtPath(HPFDpath + "/SavedImages/" + textureName + ".png", typeof(Sprite));
            if (textureToDownload)
            {
                Texture2D newImage = new Texture2D(textureToDownload.texture.width, textureToDownload.texture.height);
                for (int y = 0; y < newImage.height; ++y)
                {
                    for (int x = newImage.width; x >= 0; --x)
                        newImage.SetPixel(x, y, new Color(0, 0, 0, 0));
                }
                if (textureToDownload.texture.height > 0)
                {
                    for (int y = 0; y < textureToDownload.texture.height; ++y)
                        for (int x = 0; x < textureToDownload.texture.width; ++x)
                            if (textureToDownload.texture.GetPixel(x, y).a > 0.8f)
                            {
                                Color sColor = textureToDownload.texture.GetPixel(x, y);
                                float gray = 0;
                                // The grey level is the smallest of the three channels, so (0.6,
                                // 0.3, 0.8) becomes 0.3 in each. Pixels with alpha 0.8 or below
                                // stay transparent.
                                if (sColor.r <= sColor.g && sColor.r <= sColor.b)
                                    gray = sColor.r;
                                else if (sColor.g <= sColor.r && sColor.g <= sColor.b)
                                    gray = sColor.g;
                                else if (sColor.b <= sColor.r && sColor.b <= sColor.g)
                                    gray = sColor.b;

                                newImage.SetPixel(x, y, new Color(gray, gray, gray, sColor.a));
                            }
                }
                newImage.Apply(false);
                byte[] bytes = newImage.EncodeToPNG();

                var saveLocation = HPFDpath + "/SavedImages/" + saveFileName + ".png";
                var file = File.Open(saveLocation, FileMode.Create);
                var dataBinaryWriter = new BinaryWriter(file);
                dataBinaryWriter.Write(bytes);
                file.Close();

                AssetDatabase.Refresh();

                TextureImporter textureIm = AssetImporter.GetAtPath(HPFDpath + "/SavedImages/" + saveFileName + ".png") as TextureImporter;
                textureIm.wrapMode = TextureWrapMode.Clamp;
                textureIm.textureType = TextureImporterType.Sprite;
                textureIm.maxTextureSize = 2048;

                // Characters 22 and 23 of the source name are its quality tag, so the copy gets
                // its source's pixel density: 50 for MQ, 33 for LQ and 100 otherwise. These match,
                // to within rounding, the densities LowerQualityTexture sets at factors 2 and 3.
                if (textureName.Substring(22, 2) == "MQ")
                    textureIm.spritePixelsPerUnit = 50;
                else if (textureName.Substring(22, 2) == "LQ")
                    textureIm.spritePixelsPerUnit = 33;
                else
                    textureIm.spritePixelsPerUnit = 100;

                textureIm.filterMode = FilterMode.Bilinear;
                textureIm.isReadable = true;
                textureIm.spriteImportMode = SpriteImportMode.Single;
                textureIm.spritePivot = new Vector2(0, 0);

                AssetDatabase.ImportAsset(saveLocation, ImportAssetOptions.ForceUpdate);
            }
        }
        // Loaded after the write-or-skip step, so an existing grey copy is reused instead of
        // written again.
        daMainObject.GetComponent<SpriteRenderer>().sprite = (Sprite)AssetDatabase.LoadAssetAtPath(HPFDpath + "/SavedImages/" + saveFileName + ".png", typeof(Sprite));
        EditorSceneManager.MarkAllScenesDirty();
    }

    /// <summary>
    /// Draws the tools for a flattened piece: a preview, the Make Editable button when its prefab
    /// exists, and quality and greyscale switches. The switches rely on sprite names made of the
    /// 21-character piece name, then _HQ, _MQ or _LQ, then an optional G.
    /// </summary>
    public void AfterSaveMenu()
    {
        // Only a sprite whose name starts with HPFD_ gets the tools; anything else shows the error
        // label at the end.
        if (daMainObject.GetComponent<SpriteRenderer>() && daMainObject.GetComponent<SpriteRenderer>().sprite != null && daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(0, 5) == "HPFD_")
            {
                GUILayout.BeginArea(new Rect(10, 140, 300, 500));

                texture1 = daMainObject.GetComponent<SpriteRenderer>().sprite.texture;
                // Fits the preview inside 200 by 200 and keeps the aspect ratio. An image of 600
                // by 300 becomes 400 by 200 after the height check, then 200 by 100 after the
                // width check.
                tempX = texture1.width;
                tempY = texture1.height;

                float ratio;
                if (tempY > 200)
                {
                    ratio = tempY / tempX;
                    tempY = 200;
                    tempX = tempY / ratio;
                }
                if (tempX > 200)
                {
                    ratio = tempX / tempY;
                    tempX = 200;
                    tempY = tempX / ratio;
                }
                GUILayout.Box(texture1, GUILayout.Width(tempX), GUILayout.Height(tempY));

                // The prefab lookup runs once per selection. prefabCheckBool caches it until
                // something resets it.
                if (prefabCheckBool == false && daMainObject.transform.name.Length > 20)
                {
                    prefabCheckBool = true;
                    FindIfAssetIsAvailable2(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/Prefab");
                }

                // Make Editable swaps the flattened object for an instance of the prefab
                // SaveTextureToFile saved under the same name, at the same child index, which
                // brings the layers back.
                if (assetCheckBool2)
                {
                    texture1 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_MakeEditable.psd", typeof(Texture2D));
                    if (GUILayout.Button(texture1, GUILayout.Width(200), GUILayout.Height(40)))
                    {
                        PosX = daMainObject.transform.localPosition.x;
                        PosY = daMainObject.transform.localPosition.y;
                        PosZ = daMainObject.transform.localPosition.z;

                        tempString = daMainObject.transform.name;
                        int siblingIntTwo = daMainObject.transform.GetSiblingIndex();
                        DestroyImmediate(daMainObject.gameObject);
                        daMainObject = (GameObject)PrefabUtility.InstantiatePrefab(AssetDatabase.LoadAssetAtPath(HPFDpath + "/Prefab/" + tempString + ".prefab", typeof(GameObject)));
                        daMainObject.transform.SetParent(daSubParent.transform, false);
                        daMainObject.transform.SetSiblingIndex(siblingIntTwo);

                        RefreshPosition(daMainObject);
                    }
                }
                else
                {
                    // Clearing prefabCheckBool repeats the lookup on the next event, so a prefab
                    // that reappears on disk is picked up.
                    EditorGUILayout.LabelField("Prefab file not found, it may have been deleted");
                    prefabCheckBool = false;
                }


                // A saved sprite name such as HPFD_Trees_ plus ten digits plus _HQ is 24
                // characters long, so characters 21 to 23 are _HQ and 22 to 23 are HQ.
                if (daMainObject.GetComponent<SpriteRenderer>() && daMainObject.GetComponent<SpriteRenderer>().sprite.name.Length >= 24)
                {
                    string tempStringSubString = daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(22, 2);
                    if (tempStringSubString == "HQ")
                        EditorGUILayout.LabelField("Current Quality: HIGH Quality");
                    else if (tempStringSubString == "MQ")
                        EditorGUILayout.LabelField("Current Quality: MEDIUM Quality");
                    else if (tempStringSubString == "LQ")
                        EditorGUILayout.LabelField("Current Quality: LOW Quality");

                    EditorGUILayout.LabelField("Image Size: " + daMainObject.GetComponent<SpriteRenderer>().sprite.texture.width + " x " + daMainObject.GetComponent<SpriteRenderer>().sprite.texture.height);

                    // Each quality shows buttons for the two others. High switches back to the _HQ
                    // file only if it exists, while medium and low make their file from _HQ with
                    // LowerQualityTexture when it is missing. Each of these buttons clears
                    // prefabCheckBool.
                    if (daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(21, 3) == "_MQ" || daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(21, 3) == "_LQ")
                    {
                        texture2 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_QualityH.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture2, GUILayout.Width(200), GUILayout.Height(40)))
                        {
                            FindIfAssetIsAvailable(daMainObject.transform.name.Substring(0, 21) + "_HQ", HPFDpath + "/SavedImages");

                            if (assetCheckBool)
                                daMainObject.GetComponent<SpriteRenderer>().sprite = (Sprite)AssetDatabase.LoadAssetAtPath(HPFDpath + "/SavedImages/" + daMainObject.transform.name.Substring(0, 21) + "_HQ" + ".png", typeof(Sprite));
                            prefabCheckBool = false;
                        }
                    }
                    if (daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(21, 3) == "_HQ" || daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(21, 3) == "_LQ")
                    {
                        texture2 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_QualityM.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture2, GUILayout.Width(200), GUILayout.Height(40)))
                        {
                            FindIfAssetIsAvailable(daMainObject.transform.name.Substring(0, 21) + "_MQ", HPFDpath + "/SavedImages");

                            if (!assetCheckBool)
                                LowerQualityTexture(daMainObject.transform.name.Substring(0, 21) + "_HQ", daMainObject.transform.name.Substring(0, 21) + "_MQ", 2);
                            daMainObject.GetComponent<SpriteRenderer>().sprite = (Sprite)AssetDatabase.LoadAssetAtPath(HPFDpath + "/SavedImages/" + daMainObject.transform.name.Substring(0, 21) + "_MQ" + ".png", typeof(Sprite));
                            prefabCheckBool = false;
                        }
                    }
                    if (daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(21, 3) == "_HQ" || daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(21, 3) == "_MQ")
                    {
                        texture2 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_QualityL.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture2, GUILayout.Width(200), GUILayout.Height(40)))
                        {
                            FindIfAssetIsAvailable(daMainObject.transform.name.Substring(0, 21) + "_LQ", HPFDpath + "/SavedImages");

                            if (!assetCheckBool)
                                LowerQualityTexture(daMainObject.transform.name.Substring(0, 21) + "_HQ", daMainObject.transform.name.Substring(0, 21) + "_LQ", 3);
                            daMainObject.GetComponent<SpriteRenderer>().sprite = (Sprite)AssetDatabase.LoadAssetAtPath(HPFDpath + "/SavedImages/" + daMainObject.transform.name.Substring(0, 21) + "_LQ" + ".png", typeof(Sprite));
                            prefabCheckBool = false;
                        }
                    }
                    // A 25-character name ending in G is a greyscale copy, and Change Normal loads
                    // the 24-character name without the G. Any other name gets the Greyscale
                    // button, which writes or reuses the copy with G appended.
                    if (daMainObject.GetComponent<SpriteRenderer>().sprite.name.Length == 25)
                    {
                        if (daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(24, 1) == "G")
                        {
                            texture2 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_ChangeNormal.psd", typeof(Texture2D));
                            if (GUILayout.Button(texture2, GUILayout.Width(200), GUILayout.Height(40)))
                            {
                                FindIfAssetIsAvailable(daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(0, 24), HPFDpath + "/SavedImages");

                                if (assetCheckBool)
                                    daMainObject.GetComponent<SpriteRenderer>().sprite = (Sprite)AssetDatabase.LoadAssetAtPath(HPFDpath + "/SavedImages/" + daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(0, 24) + ".png", typeof(Sprite));
                                prefabCheckBool = false;
                            }
                        }
                    }
                    else
                    {
                        texture2 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_Greyscale.psd", typeof(Texture2D));
                        if (GUILayout.Button(texture2, GUILayout.Width(200), GUILayout.Height(40)))
                            EffectGreyscale(daMainObject.GetComponent<SpriteRenderer>().sprite.name, daMainObject.GetComponent<SpriteRenderer>().sprite.name.Substring(0, 24) + "G");
                    }
                }
                else
                {
                    // A childless piece whose HPFD_ sprite name is shorter than 24 characters can
                    // still be saved. SaveTextureToFile then uses the piece itself as its only
                    // layer.
                    texture2 = (Texture2D)AssetDatabase.LoadAssetAtPath(HPFDpath + "/Editor/WizardImages/Btn_SaveTexture.psd", typeof(Texture2D));
                    if (GUILayout.Button(texture2, GUILayout.Width(200), GUILayout.Height(40)))
                    {
                        assetCheckBool = false;
                        if (daMainObject.transform.name.Length > 20)
                            FindIfAssetIsAvailable(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/Prefab");

                        if (assetCheckBool)
                        {
                            DeleteAssetsWithName(daMainObject.transform.name.Substring(0, 21), HPFDpath + "/SavedImages");
                            SaveTextureToFile(daMainObject.transform.name.Substring(0, 21), 2048, 2048);
                        }
                        else
                            SaveTextureToFile(daMainObject.transform.name.Substring(0, 11) + DateTime.UtcNow.ToString("yyddHHmmss"), 2048, 2048);

                        RefreshPosition(daMainObject);

                    }
                }
                GUILayout.EndArea();
            }
            else
            {
                // Clearing prefabCheckBool makes the prefab lookup run again once a usable sprite
                // is back.
                prefabCheckBool = false;
                EditorGUILayout.LabelField("####ERROR: Sprite not found####");
            }
    }
}
