/*
 * Builds, saves, loads and edits a level made of LevelPart objects on a half-unit grid, and
 * switches the scene between an editing view and ball play. Start collects the parts already in
 * the scene and totals their price against a 10000 budget. It then restarts play, asks for a level
 * name, or starts the Load coroutine on the stored level string. Load rebuilds parts from
 * '$'-separated records of eight ':'-separated integers and, outside editor mode, merges
 * combinable parts in vertex-limited batches. While editMode is on, LateUpdate drives the camera,
 * grid, floor, selection box and preview object from the offset, height and rotation fields that
 * the button methods change, and Place and SaveLevel act on that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelEditor : MonoBehaviour
{
    public LevelEditorGUI gui;
    /// <summary>
    /// When true, LateUpdate shows the editor tools and turns the ball controller off. Load forces
    /// it on while loading and sets it back to the level's editorMode at the end.
    /// </summary>
    public bool editMode = false;
    /// <summary>
    /// Switches Place from copying the preview to deleting the parts under the cursor cell.
    /// </summary>
    public bool deleteMode = false;

    public GameObject grid;
    public GameObject floor;
    public GameObject selectionBox;
    /// <summary>
    /// Preview instance of the chosen prefab, which follows the cursor. It is a LevelPart in the
    /// scene too, so every recount that uses FindObjectsOfType removes it again. LateUpdate
    /// recreates it from partsPrefab[currentSelectedPrefab] whenever it is missing.
    /// </summary>
    public GameObject currentSelectedObject;

    public Material skyboxMat;

    public bool[,,] cells;

    /// <summary>
    /// Searched by LevelPart.index, not by list position, in Load, Restartlevel, EditorToggle and
    /// SelectByIndex.
    /// </summary>
    public List<GameObject> partsPrefab;
    public List<LevelPart> levelParts;
    /// <summary>
    /// Each entry is re-instantiated from the prefab with the same index by Restartlevel and
    /// EditorToggle, and the list is then cleared.
    /// </summary>
    public List<DestroyedPart> destroyedParts;
    /// <summary>
    /// Cursor height in half-unit steps, so world y is currentHeigth * 0.5; for example 3 gives y
    /// 1.5.
    /// </summary>
    public int currentHeigth;
    public int currentSelectedPrefab;
    /// <summary>
    /// Quarter turns of the preview, kept in 0..3 by Rotate and applied as currentRotation * 90
    /// degrees about y.
    /// </summary>
    public int currentRotation;

    public GameObject combineDummyPrefab;

    /// <summary>
    /// Cursor cell in world units, rebuilt each LateUpdate from xOffset, currentHeigth * 0.5 and
    /// zOffset; delete mode in Place compares part positions against it.
    /// </summary>
    private Vector3 lastKnownPosition;

    private BallController ballController;

    /// <summary>
    /// Copied from the ball controller every Update. Its value 0..3 picks the side the camera sits
    /// on and the world axis that Right, Left, Forward and Back move along.
    /// </summary>
    public int cameraRotation;
    public Vector3 cameraCurrentLookAt;

    /// <summary>
    /// Start sets it to -5; Load replaces it with the lowest loaded part height less 5, and Place
    /// lowers it when a part goes within 5 of it.
    /// </summary>
    public int mininumHeigth = 100;

    public Vector3 realAveragePosition;

    /// <summary>
    /// During Load, slot 0 holds the part with the smallest x seen so far and slot 1 the largest;
    /// both start at the origin, and ties go to the later part.
    /// </summary>
    public Vector3[] loadingCorners = new Vector3[2];

    /// <summary>
    /// Next inLevelIndex to hand out when a part is placed.
    /// </summary>
    private int lastIndex;

    /// <summary>
    /// Sum of the prices of the level parts, shown against the budget of 10000.
    /// </summary>
    private int resultPrice = 0;
    public int extraCount = 0;

    /// <summary>
    /// Cursor cell coordinates on x and z, changed one cell at a time by Right, Left, Forward and
    /// Back.
    /// </summary>
    private int xOffset = 0;
    private int zOffset = 0;

    IEnumerator Start()
    {
        lastIndex = 1;

        // The array holds 1000 by 1000 by 100 flags.
        cells = new bool[1000, 1000, 100];

        ballController = FindObjectOfType(typeof(BallController)) as BallController;
        mininumHeigth = -5;

        // Price example: parts costing 1500 and 1000 give 2500, so the label reads "2500/10000"
        // and the slider 0.25.
        levelParts.Clear();
        LevelPart[] tempArray = FindObjectsOfType(typeof(LevelPart)) as LevelPart[];
        resultPrice = 0;

        foreach (LevelPart temp in tempArray)
        {
            levelParts.Add(temp);
            resultPrice += temp.price;
        }

        gui.priceLabel.text = resultPrice.ToString() + "/10000";
        gui.priceSlider.value = resultPrice / 10000f;


        destroyedParts.Clear();
        // The editor GUI layer is shown only when the loaded level data is in editor mode.
        if (VK.loadedLevelData.editorMode)
        {
           
            gui.levelEditorGUILayer.SetActive(true);
            
        }
        else
        {
           
            gui.levelEditorGUILayer.SetActive(false);
        }

        // With no stored level string, play mode restarts at once and editor mode asks for a name
        // for the new level.
        if (VK.loadedLevelData.levelString == String.Empty)
        {
            Debug.Log(VK.loadedLevelData.levelString);
            if (!VK.loadedLevelData.editorMode)
            {
                Restartlevel();
            } else
            {
                gui.newLevelName.SetActive(true);
                
            }
        }
        else
        {
            // Load runs as a separate coroutine; Start does not wait for it before its own final
            // yield.
            StartCoroutine(Load(VK.loadedLevelData.levelString));
            
            gui.levelName.value = VK.loadedLevelData.levelname;
        }
        yield return new WaitForEndOfFrame();
    }

    public void HelpOverview()
    {
        gui.helpOverview.SetActive(!gui.helpOverview.activeSelf);
    }

    public void ActivateEditor()
    {
        gui.editorMode.value = true;
    }

    public void SaveLevelName()
    {
        // ':' and '$' are the field and record separators of the saved format and '#' separates
        // the name from the records, so they are stripped from the name along with '@'.
        string temp = gui.newLevelNamelabel.text;
        temp = temp.Replace(":", String.Empty);
        temp = temp.Replace("$", String.Empty);
        temp = temp.Replace("#", String.Empty);
        temp = temp.Replace("@", String.Empty);
        gui.newLevelName.SetActive(false);
        VK.loadedLevelData.levelname = temp;
        gui.levelName.value = temp;
        gui.helpAfterNewLevel.ResetToBeginning();
        gui.helpAfterNewLevel.Play();

        // The name is applied before the GUI fade-in and help tween start, so the level name field
        // already holds the cleaned name when they play.
        gui.levelEditorGUILayer.GetComponent<TweenAlpha>().Play();
    }

    public void UpdateLoadingSlider(float value)
    {
        gui.loadingSlider.value = value;
    }

    public void SaveLevel()
    {
        // Saving happens only in editor mode; otherwise nothing is written.
        if (VK.loadedLevelData.editorMode)
        {
            Debug.Log("Saving...");
            string result = string.Empty;

            levelParts.Clear();
            LevelPart[] tempArray = FindObjectsOfType(typeof(LevelPart)) as LevelPart[];
            foreach (LevelPart temp in tempArray)
            {
                // Parts with index 108 are held back here and appended later in connected pairs.
                if (temp.index != 108)
                {
                    levelParts.Add(temp);
                }
            }
            // The preview is in the scene as a LevelPart and must not be saved.
            if (currentSelectedObject)
            {
                levelParts.Remove(currentSelectedObject.GetComponent<LevelPart>());
            }

            List<LevelPart> tempTeleport = new List<LevelPart>(0);
            foreach (LevelPart temp in tempArray)
            {
                if (temp.index == 108)
                {
                    tempTeleport.Add(temp);
                }
            }

            // Each part with a connectedTP is written followed by its partner, and the partner's
            // slot is set to null, so the null check skips it and the pair is written once. Parts
            // with index 108 whose Teleport has no connectedTP are not written.
            for (int t = 0; t < tempTeleport.Count; t++)
            {
                LevelPart teleportPart = tempTeleport[t];
                if (teleportPart != null)
                {
                    Teleport teleport = teleportPart.GetComponent<Teleport>();
                    if (teleport.connectedTP)
                    {
                        levelParts.Add(teleportPart);
                        levelParts.Add(teleport.connectedTP.GetComponent<LevelPart>());
                        tempTeleport[tempTeleport.IndexOf(teleport.connectedTP.GetComponent<LevelPart>())] = null;
                    }
                }
            }

            foreach (LevelPart temp in levelParts)
            {
               
                // Record format is x:y:z:ex:ey:ez:index:inLevelIndex, with y stored in half-unit
                // steps and positions cast toward zero. Example: position (3, 1.5, -2), angles (0,
                // 90, 0), index 5, inLevelIndex 12 gives "3:3:-2:0:90:0:5:12".
                string tempResult = (int)temp.transform.position.x + ":" + (int)(temp.transform.position.y / 0.5f) + ":" + (int)temp.transform.position.z + ":" + Mathf.RoundToInt(temp.transform.eulerAngles.x) + ":" + Mathf.RoundToInt(temp.transform.eulerAngles.y) + ":" + Mathf.RoundToInt(temp.transform.eulerAngles.z) + ":" + temp.index + ":" + temp.inLevelIndex;
                if (result == string.Empty)
                {
                    result = tempResult;
                }
                else
                {
                    result += "$" + tempResult;
                }
            }

            // The stored string has the form name#0#record$record$..., kept under "ownLevel"
            // followed by the slot number.
            result = gui.levelName.value + "#" + "0" + "#" + result;
            Debug.Log(result);

            PlayerPrefs.SetString("ownLevel"+VK.loadedLevelData.slotIndex.ToString(), result);

            gui.saved.ResetToBeginning();
            gui.saved.PlayForward();
        }
    }

    public void DeleteMode()
    {
        // UIToggle.current is the toggle that fired the event. The preview is hidden in delete
        // mode, and the selection box turns brownish red for delete and green for place;
        // currentSelectedObject must exist here.
        deleteMode = UIToggle.current.value;
        currentSelectedObject.SetActive(!deleteMode);
        if (deleteMode)
        {
            selectionBox.renderer.material.color = new Color(0.5f, 0.2f, 0.1f);
        }
        else
        {
            selectionBox.renderer.material.color = Color.green;
        }
    }

    public void ClearLevel()
    {
        gui.comfirmationWindow.SetActive(true);
    }

    public void CloseComfirmWindow()
    {
        gui.comfirmationWindow.SetActive(false);
    }

    public void ReallyClear()
    {
        gui.comfirmationWindow.SetActive(false);
        // Parts with index 37 survive a clear.
        foreach (LevelPart temp in levelParts)
        {
            if (temp.index != 37)
            {
                // DestroyImmediate removes the objects at once, so the FindObjectsOfType call
                // below finds only what survived.
                DestroyImmediate(temp.gameObject);
            }
        }
        levelParts.Clear();

        LevelPart[] tempArray = FindObjectsOfType(typeof(LevelPart)) as LevelPart[];
        foreach (LevelPart temp in tempArray)
        {
            levelParts.Add(temp);
        }

        // The price resets to zero even if kept parts have a price, and this label shows
        // VK.editorGold as the limit instead of 10000.
        resultPrice = 0;

        gui.priceLabel.text = "0/" + VK.editorGold;
        gui.priceSlider.value = 0;
    }

    public IEnumerator Load(string input)
    {
        // The far clip plane is held at 1 while parts load and is widened gradually after loading.
        Camera.main.farClipPlane = 1;

        extraCount = 0;

        Vector3 averagePosition = Vector3.zero;
        int totalCount = 0;

        loadingCorners = new Vector3[2];

        // The ball is frozen while the level is torn down and rebuilt and released at the end.
        ballController.myBall.rigidbody.isKinematic = true;

        editMode = true;
        gui.loadingWindow.SetActive(true);
        char[] partSeparator = new char[] { '$' };
        char[] fieldSeparator = new char[] { ':' };
        string[] objects = input.Split(partSeparator);
        // length is the total step count for the loading slider: old parts to destroy plus
        // records, raised later by 10 per merge and 1 per index 108 part.
        int length = levelParts.Count;
        length += objects.Length;
        int currentStep = 0;

        mininumHeigth = 100;

        // Destroy takes effect at the end of the frame; the yield after each one spreads the
        // teardown over frames and advances the slider.
        foreach (LevelPart temp in levelParts)
        {
            Destroy(temp.gameObject);
            currentStep++;
            UpdateLoadingSlider((float)currentStep / length);
            yield return new WaitForEndOfFrame();
        }

        levelParts.Clear();
        // lastIndex restarts at 0 and is raised to one past the highest inLevelIndex read.
        lastIndex = 0;

        yield return new WaitForEndOfFrame();
        resultPrice = 0;

        int vertsCount = 0;

        List<GameObject> combineDummies = new List<GameObject>(0);

        // Parent for every loaded part that is not merged.
        GameObject notCombine = new GameObject("!NoCombine");



        combineDummies.Add(Instantiate(combineDummyPrefab) as GameObject);

        // Reserves 10 slider steps for the final merge after the loop.
        length += 10;

        bool found = false;
        int partLoaded = 0;

        float cornerDistance = 5;
        foreach (string obj in objects)
        {
            Vector3 position = Vector3.zero;
            Quaternion rotation = Quaternion.identity;
            string[] decodedObject = obj.Split(fieldSeparator);
            // Records with any other field count are skipped, such as the single empty record that
            // splitting an empty string gives.
            if (decodedObject.Length == 8)
            {
                // The stored y is in half-unit steps, so a field of 3 loads at y 1.5, the inverse
                // of SaveLevel.
                position = new Vector3(int.Parse(decodedObject[0]), int.Parse(decodedObject[1]) * 0.5f, int.Parse(decodedObject[2]));
                rotation = Quaternion.Euler(new Vector3(int.Parse(decodedObject[3]), int.Parse(decodedObject[4]), int.Parse(decodedObject[5])));
                averagePosition += position;
                totalCount++;

                if (position.x <= loadingCorners[0].x)
                {
                    loadingCorners[0] = position;
                }
                if (position.x >= loadingCorners[1].x)
                {
                    loadingCorners[1] = position;
                }
                cornerDistance = Vector3.Distance(loadingCorners[0], loadingCorners[1]);

                // The corner distance is floored at 5.
                if (cornerDistance < 5)
                {
                    cornerDistance = 5;
                }
               

                realAveragePosition = averagePosition / totalCount;

                // Tracks the lowest part height, cast toward zero: a y field of -3 gives -1.5,
                // stored as -1, and -6 after the final subtraction of 5.
                if (int.Parse(decodedObject[1]) * 0.5f < mininumHeigth)
                {
                    mininumHeigth = (int)(int.Parse(decodedObject[1]) * 0.5f);
                }

                int objectIndex = int.Parse(decodedObject[6]);
                int inLevelIndex = int.Parse(decodedObject[7]);

                found = false;
                // The loop does not stop at the first match, so every prefab sharing the index
                // yields its own instance.
                foreach (GameObject prefab in partsPrefab)
                {
                    if (prefab.GetComponent<LevelPart>().index == objectIndex)
                    {
                        
                        if (objectIndex == 49)
                        {
                            extraCount++;
                        }
                        partLoaded++;
                        
                        found = true;
                        GameObject newObj = Instantiate(prefab, position, rotation) as GameObject;
                        newObj.GetComponent<LevelPart>().inLevelIndex = inLevelIndex;
                        levelParts.Add(newObj.GetComponent<LevelPart>());

                        // Keeps lastIndex one past the highest inLevelIndex seen; parts 4 and 9
                        // leave it at 10.
                        if (lastIndex <= inLevelIndex)
                        {
                            lastIndex = inLevelIndex + 1;
                        }

                        resultPrice += newObj.GetComponent<LevelPart>().price;

                        // A part with index 108 gets one extra frame and slider step.
                        if (objectIndex == 108)
                        {
                            length++;
                            yield return new WaitForEndOfFrame();
                            currentStep++;
                        }

                        MeshFilter[] meshData = newObj.GetComponentsInChildren<MeshFilter>();

                        // Meshes are merged only for parts flagged combine and only outside editor
                        // mode, so in the editor every part stays a separate object.
                        if (newObj.GetComponent<LevelPart>().combine && !VK.loadedLevelData.editorMode)
                        {
                            int partVerts = 0;
                            foreach (MeshFilter mesh in meshData)
                            {
                                partVerts += mesh.mesh.vertices.Length;
                            }
                            vertsCount += partVerts;

                            // Vertices are counted across the parts of the current dummy, and once
                            // the total passes 60000 that dummy is merged and a new one started.
                            // The part that pushed it over goes into the new dummy and starts its
                            // count.
                            if (vertsCount <= 60000)
                            {
                                newObj.transform.parent = combineDummies[combineDummies.Count - 1].transform;
                            }
                            else
                            {
                                // Three frame waits run before the merge and one after it; the 10
                                // steps added to length here are credited back to currentStep
                                // after the merge.
                                length += 10;

                                yield return new WaitForEndOfFrame();
                                yield return new WaitForEndOfFrame();
                                yield return new WaitForEndOfFrame();
                                combineDummies[combineDummies.Count - 1].GetComponent<CombineChildren>().Combine();
                                yield return new WaitForEndOfFrame();
                                currentStep += 10;
                                combineDummies.Add(Instantiate(combineDummyPrefab) as GameObject);
                                newObj.transform.parent = combineDummies[combineDummies.Count - 1].transform;
                                vertsCount = partVerts;
                            }
                        }
                        else
                        {
                            newObj.transform.parent = notCombine.transform;
                        }
                      
                    }
                }
                // A record whose index matches no prefab sets the "Old" preference to 1 and asks
                // Unity to load scene 1.
                if (!found)
                {

                    PlayerPrefs.SetInt("Old", 1);
                    Application.LoadLevel(1);
                }

                gui.priceLabel.text = resultPrice.ToString() + "/10000";
                gui.priceSlider.value = resultPrice / 10000f;

                currentStep++;
                UpdateLoadingSlider((float)currentStep / length);
                // After each record that matched a prefab the coroutine waits one frame, so
                // loading advances one part per frame.
                if (partLoaded >= 1)
                {
                    partLoaded = 0;
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        // Merges the last dummy if it received any parts.
        if (vertsCount > 0 && !VK.loadedLevelData.editorMode)
        {
            length += 10;
            yield return new WaitForEndOfFrame();
            combineDummies[combineDummies.Count - 1].GetComponent<CombineChildren>().Combine();
            yield return new WaitForEndOfFrame();
            currentStep += 10;
        }

        Camera.main.farClipPlane = 5;

        // After loading, the far clip plane grows from 5 by 0.5 forty times, ending at 25, with
        // two frame waits per step.
        for (int i = 0; i < 40; i++)
        {
            yield return new WaitForEndOfFrame();
            Camera.main.farClipPlane = Camera.main.farClipPlane + 0.5f;
            yield return new WaitForEndOfFrame();
        }


        
        UpdateLoadingSlider(1);

        gui.levelEditorGUILayer.GetComponent<TweenAlpha>().PlayForward();

        // Leaves a margin of 5 below the lowest loaded part.
        mininumHeigth -= 5;
        yield return new WaitForSeconds(1.5f);
        gui.loadingWindow.SetActive(false);
        ballController.myBall.rigidbody.isKinematic = false;
        // The edit flag was forced on during loading and is now set to the level's editorMode.
        editMode = VK.loadedLevelData.editorMode;
        Restartlevel();

        ballController.LevelLoaded();

        if (VK.loadedLevelData.editorMode)
        gui.goodLevelsLabel.Play();
    }

    public void OpenToShopWindow()
    {
        gui.toShopWindow.SetActive(true);
        CloseAllGroups();
    }

    public void CloseToShopWindow()
    {
        gui.toShopWindow.SetActive(false);
    }

    public void ToShopWithSave()
    {
        SaveLevel();
        PlayerPrefs.SetInt("Shop", 1);
        Application.LoadLevel(1);
    }

    public void ToShopWithoutSave()
    {
        PlayerPrefs.SetInt("Shop", 1);
        Application.LoadLevel(1);
    }

    void Update()
    {
        // The ball controller owns the camera rotation; the editor reads it each frame for the
        // movement and camera code.
        cameraRotation = ballController.cameraRotation;

        Debug.DrawRay(loadingCorners[0], Vector3.up * 100, Color.red);
        Debug.DrawRay(loadingCorners[1], Vector3.up * 100, Color.yellow);
        Debug.DrawRay(realAveragePosition, Vector3.up * 100, Color.blue);

        // Shift+R restarts the level only while editing.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.R) && editMode)
        {
            Debug.Log("Restart");
            Restartlevel();
        }

        // Shift with Left/A or Right/D turns the camera a quarter step.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
            {
                CameraL();
            }

            if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
            {
                CameraR();
            }
        }
    }

    void CloseAllGroups()
    {
        gui.selectedGroup = 0;
        foreach (TweenScale t in gui.blockGroups)
        {
            t.PlayReverse();
        }
    }

    /// <summary>
    /// Groups are numbered from 1 and map to blockGroups[index - 1]; group 3 opens blockGroups[2]
    /// and closes the rest. Choosing the open group again closes all, and selectedGroup 0 means
    /// none is open.
    /// </summary>
    void OpenSomeGroup(int index)
    {
        if (index == gui.selectedGroup)
        {
            CloseAllGroups();
        }
        else
        {
            gui.selectedGroup = index;
            for (int i = 0; i < gui.blockGroups.Length; i++)
            {
                if (i == index - 1)
                {
                    gui.blockGroups[i].PlayForward();
                }
                else
                {
                    gui.blockGroups[i].PlayReverse();
                }
            }


        }
    }

    public void Up()
    {
        currentHeigth++;
    }

    public void Down()
    {
        currentHeigth--;
    }

    public void CameraR()
    {
        // Counts down and wraps to 3 below 0, the reverse of CameraL.
        ballController.cameraRotation--;
        if (ballController.cameraRotation < 0)
        {
            ballController.cameraRotation = 3;
        }
    }

    public void CameraL()
    {
        ballController.cameraRotation++;
        if (ballController.cameraRotation > 3)
        {
            ballController.cameraRotation = 0;
        }
    }

    public void Rotate()
    {
        CloseAllGroups();
        // Cycles 0, 1, 2, 3, 0; from 3 the next turn is 0.
        currentRotation++;
        if (currentRotation > 3)
        {
            currentRotation = 0;
        }
    }

    /// <summary>
    /// Cursor movement follows the camera side: Right is +x for rotation 0, -z for 1, -x for 2 and
    /// +z for 3. Forward is +z, +x, -z and -x for the same rotations, and Left and Back are the
    /// opposites.
    /// </summary>
    public void Right()
    {
        if (cameraRotation == 0)
        {
            xOffset++;
        }else
        if (cameraRotation == 1)
        {
            zOffset--;
        }
        else
        if (cameraRotation == 2)
        {
            xOffset--;
        }
        else
        {
            zOffset++;
        }
        
    }

    public void Left()
    {
        if (cameraRotation == 0)
        {
            xOffset--;
        }
        else
        if (cameraRotation == 1)
        {
            zOffset++;
        }
        else
        if (cameraRotation == 2)
        {
            xOffset++;
        }
        else
        {
            zOffset--;
        }
    }

    public void Forward()
    {
        if (cameraRotation == 0)
        {
            zOffset++;
        }
        else
        if (cameraRotation == 1)
        {
            xOffset++;
        }
        else
        if (cameraRotation == 2)
        {
            zOffset--;
        }
        else
        {
            xOffset--;
        }
    }

    public void Back()
    {
        if (cameraRotation == 0)
        {
            zOffset--;
        }
        else
        if (cameraRotation == 1)
        {
            xOffset--;
        }
        else
        if (cameraRotation == 2)
        {
            zOffset++;
        }else
        {
            xOffset++;
        } 
    }

    public void CameraCenter()
    {
        cameraCurrentLookAt = ballController.myBall.transform.position;
        // Converts the ball height to half-unit steps cast toward zero; y 2.3 gives 4.6 and then
        // 4.
        currentHeigth = (int)(ballController.myBall.transform.position.y / 0.5f);
    }

    public void Place()
    {
        if (!deleteMode)
        {
            // The new total must stay within 10000; at 9800 a part costing 300 makes 10100, so the
            // placement is refused and the not-enough-gold tween plays.
            if (10000 >= resultPrice + currentSelectedObject.GetComponent<LevelPart>().price)
            {
                // The preview's collider is enabled and its StartBlock editor flag cleared only
                // long enough for Instantiate to copy them into the placed part; both are restored
                // right after the copy.
                if (currentSelectedObject.collider)
                {
                    currentSelectedObject.collider.enabled = true;
                }
                if (currentSelectedObject.GetComponent<StartBlock>())
                {
                    currentSelectedObject.GetComponent<StartBlock>().editorMode = false;
                }
                GameObject newObj = Instantiate(currentSelectedObject, currentSelectedObject.transform.position, currentSelectedObject.transform.rotation) as GameObject;
                // Each placed part takes the next inLevelIndex; Load sets lastIndex to one past the
                // highest index read back.
                newObj.GetComponent<LevelPart>().inLevelIndex = lastIndex;

                lastIndex++;
                // Lowers mininumHeigth when a part goes within 5 of it: at -5, a part at y -2 sets
                // it to -7.
                if (currentSelectedObject.transform.position.y < mininumHeigth + 5)
                {
                    mininumHeigth = (int)currentSelectedObject.transform.position.y - 5;
                }
                if (currentSelectedObject.GetComponent<StartBlock>())
                {
                    currentSelectedObject.GetComponent<StartBlock>().editorMode = true;
                }
                if (currentSelectedObject.collider)
                {
                    currentSelectedObject.collider.enabled = false;
                }
                // Recounts prices from the scene; the preview is among the found parts, so its
                // price is taken off and it is removed from the list.
                levelParts.Clear();
                LevelPart[] tempArray = FindObjectsOfType(typeof(LevelPart)) as LevelPart[];
                resultPrice = 0;

                foreach (LevelPart temp in tempArray)
                {
                    levelParts.Add(temp);
                    resultPrice += temp.price;
                }
                resultPrice -= currentSelectedObject.GetComponent<LevelPart>().price;
                levelParts.Remove(currentSelectedObject.GetComponent<LevelPart>());
                gui.priceLabel.text = resultPrice.ToString() + "/10000";
                gui.priceSlider.value = resultPrice / 10000f;
            }
            else
            {
                gui.neGold.ResetToBeginning();
                gui.neGold.Play();
            }
        }
        else
        {


            List<LevelPart> deletedObject = new List<LevelPart>(0);

            // A part is hit only when its x and z match the cursor within 0.1.
            foreach (LevelPart temp in levelParts)
            {
                if (temp != null)
                {
                    if (temp.transform.position.x >= lastKnownPosition.x - 0.1f)
                    {
                        if (temp.transform.position.x <= lastKnownPosition.x + 0.1f)
                        {
                            if (temp.transform.position.z >= lastKnownPosition.z - 0.1f)
                            {
                                if (temp.transform.position.z <= lastKnownPosition.z + 0.1f)
                                {
                                    // A part of height 1 is hit when its y matches the cursor
                                    // within 0.1.
                                    if (temp.heigth == 1)
                                    {
                                        if (temp.transform.position.y >= lastKnownPosition.y - 0.1f)
                                        {
                                            if (temp.transform.position.y <= lastKnownPosition.y + 0.1f)
                                            {
                                                deletedObject.Add(temp);
                                                continue;
                                            }
                                        }
                                    }

                                    // Taller parts span from their own y up by (heigth - 1) * 0.5.
                                    // Example: heigth 3 at y 1 with the cursor at y 2 gives
                                    // whereAmI 1; 0.9 <= 1.0 and 1.1 > 0, so the part is deleted.
                                    // With the cursor at y 2.5, 1.4 <= 1.0 fails and it is kept.
                                    float whereAmI = lastKnownPosition.y - temp.transform.position.y;

                                    if (whereAmI - 0.1f <= (temp.heigth - 1) * 0.5f)
                                    {
                                        if (whereAmI + 0.1f > 0)
                                        {
                                            deletedObject.Add(temp);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }


            if (deletedObject.Count > 0)
            {

                foreach (LevelPart temp in deletedObject)
                {
                    if (temp.index != 37)//KontrollDon geht net weg
                    {
                        // DestroyImmediate removes the part before the recount, so
                        // FindObjectsOfType no longer finds it.
                        DestroyImmediate(temp.gameObject);
                    }
                }
            }

            levelParts.Clear();
            LevelPart[] tempArray = FindObjectsOfType(typeof(LevelPart)) as LevelPart[];
            resultPrice = 0;
            foreach (LevelPart temp in tempArray)
            {
                levelParts.Add(temp);
                resultPrice += temp.price;
            }
            // Same recount as after placing; the preview is inactive here, so its price is taken
            // off only when the recount held it.
            if (levelParts.Remove(currentSelectedObject.GetComponent<LevelPart>()))
                resultPrice -= currentSelectedObject.GetComponent<LevelPart>().price;
            gui.priceLabel.text = resultPrice.ToString() + "/10000";
            gui.priceSlider.value = resultPrice / 10000f;
        }
    }

    void LateUpdate()
    {
        // The editor view runs only when editing, the editor GUI layer is visible and a ball
        // controller exists; otherwise the play branch restores the play controls.
        if (editMode && gui.levelEditorGUILayer.activeSelf && ballController != null)
        {
            gui.joysticks[0].SetActive(false);
            gui.joysticks[1].SetActive(false);
            ballController.gui.joyO.gameObject.SetActive(false);

            ballController.gui.cameraRotations.SetActive(false);

           
            gui.editorButtons.SetActive(true);
            // Each frame the skybox blend moves a deltaTime * 3 fraction toward 1 in the editor
            // and toward 0 in play.
            skyboxMat.SetFloat("_Blend", Mathf.Lerp(skyboxMat.GetFloat("_Blend"), 1, Time.deltaTime * 3));

            floor.SetActive(true);
            ballController.enabled = false;
            grid.SetActive(true);
            selectionBox.SetActive(true);
            // The look-at point is kept on y 0; height comes only from currentHeigth.
            cameraCurrentLookAt = new Vector3(cameraCurrentLookAt.x, 0, cameraCurrentLookAt.z);
            // The camera sits on the -z side for rotation 0, -x for 1, +z for 2 and +x for 3. It
            // is raised by currentHeigth * 0.5 plus upOffset * 3, pulled back by backOffset * 2
            // and eased toward that spot at deltaTime * 5.
            if (cameraRotation == 0)
            {
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, cameraCurrentLookAt + Vector3.up * ((currentHeigth * 0.5f) + ballController.upOffset * 3) + Vector3.back * ballController.backOffset * 2, Time.deltaTime * 5);
            }

            if (cameraRotation == 1)
            {
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, cameraCurrentLookAt + Vector3.up * ((currentHeigth * 0.5f) + ballController.upOffset * 3) + Vector3.left * ballController.backOffset * 2, Time.deltaTime * 5);
            }

            if (cameraRotation == 2)
            {
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, cameraCurrentLookAt + Vector3.up * ((currentHeigth * 0.5f) + ballController.upOffset * 3) + Vector3.forward * ballController.backOffset * 2, Time.deltaTime * 5);
            }
            if (cameraRotation == 3)
            {
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, cameraCurrentLookAt + Vector3.up * ((currentHeigth * 0.5f) + ballController.upOffset * 3) + Vector3.right * ballController.backOffset * 2, Time.deltaTime * 5);
            }
           
            Camera.main.transform.LookAt(cameraCurrentLookAt + Vector3.up * currentHeigth * 0.5f);
            
            floor.transform.position = Vector3.up * 0.5f * currentHeigth;

            if (!currentSelectedObject)
            {
      
                GameObject temp = partsPrefab[currentSelectedPrefab];
                currentSelectedObject = Instantiate(temp, lastKnownPosition, temp.transform.rotation) as GameObject;
            }
            // Tilt comes from the prefab's x angle and the turn from currentRotation in 90 degree
            // steps. currentSelectedPrefab is a list position, as SelectByIndex stores it.
            currentSelectedObject.transform.eulerAngles = new Vector3(partsPrefab[currentSelectedPrefab].transform.eulerAngles.x, currentRotation * 90, 0);

            // The preview takes the cursor position computed the frame before, so it trails the
            // cursor by one frame.
            currentSelectedObject.transform.position = lastKnownPosition;
            // xOffset 2, currentHeigth 3 and zOffset -1 give the cursor (2, 1.5, -1).
            lastKnownPosition = new Vector3(xOffset, currentHeigth * 0.5f, zOffset);
            // The grid is lifted 0.01 above the cursor plane.
            grid.transform.position = lastKnownPosition + Vector3.up * 0.01f;
            selectionBox.transform.position = lastKnownPosition;

            if (!UICamera.isOverUI)
            {

                // A one-finger drag pans the look-at point along axes that match the camera side,
                // scaled by touch.deltaTime * 10, and only when the touch is not over the UI.
                if (Input.touchCount > 0)
                {
                    Touch touch = Input.GetTouch(0);
                    if (touch.phase == TouchPhase.Moved)
                    {
                        Vector2 deltaPos = touch.deltaPosition;
                        if (cameraRotation == 0)
                        {
                            cameraCurrentLookAt -= Vector3.right * touch.deltaTime * deltaPos.x * 10 + Vector3.forward * touch.deltaTime * deltaPos.y * 10;
                        }
                        if (cameraRotation == 1)
                        {
                            cameraCurrentLookAt -= Vector3.forward * touch.deltaTime * deltaPos.x * 10 + Vector3.left * touch.deltaTime * deltaPos.y * 10;
                        }
                        if (cameraRotation == 2)
                        {
                            cameraCurrentLookAt -= Vector3.left * touch.deltaTime * deltaPos.x * 10 + Vector3.back * touch.deltaTime * deltaPos.y * 10;
                        }
                        if (cameraRotation == 3)
                        {
                            cameraCurrentLookAt -= Vector3.back * touch.deltaTime * deltaPos.x * 10 + Vector3.right * touch.deltaTime * deltaPos.y * 10;
                        }
                    }
                }
                
            }
            // The F key centers the camera on the ball in the same way as CameraToBall.
            if (Input.GetKeyDown(KeyCode.F))
            {
             
                cameraCurrentLookAt = ballController.myBall.transform.position;
                currentHeigth = (int)(ballController.myBall.transform.position.y / 0.5f);
            }

            // Box width and depth are 1 plus the size offsets, and its local z scale is the part
            // height; quarter turns 1 and 3 swap the first two axes. Offsets (0.5, 0.5, 0, 0) with
            // height 2 give (2, 1, 2), and after a quarter turn (1, 2, 2).
            if (currentSelectedObject.GetComponent<LevelPart>())
            {
                LevelPart cso = currentSelectedObject.GetComponent<LevelPart>();
                Vector3 newScale = new Vector3(1 + cso.sizeOffsest.x + cso.sizeOffsest.y, 1 + cso.sizeOffsest.z + cso.sizeOffsest.w, cso.heigth);
                if (currentRotation == 1 || currentRotation == 3)
                {
                    newScale = new Vector3(1 + cso.sizeOffsest.z + cso.sizeOffsest.w, 1 + cso.sizeOffsest.x + cso.sizeOffsest.y, cso.heigth);
                }

                selectionBox.transform.localScale = newScale;
            }
        }
        else
        {
            ballController.gui.cameraRotations.SetActive(true);
            // A "Joy" preference of 0 shows the two joysticks; any other value shows the single
            // joyO control.
            if (PlayerPrefs.GetInt("Joy") == 0)
            {
                gui.joysticks[0].SetActive(true);
                gui.joysticks[1].SetActive(true);
                ballController.gui.joyO.gameObject.SetActive(false);
            }
            else
            {
                gui.joysticks[0].SetActive(false);
                gui.joysticks[1].SetActive(false);
                ballController.gui.joyO.gameObject.SetActive(true);
            }
            gui.editorButtons.SetActive(false);
            floor.SetActive(false);
            skyboxMat.SetFloat("_Blend", Mathf.Lerp(skyboxMat.GetFloat("_Blend"), 0, Time.deltaTime * 3));
            ballController.enabled = true;
            grid.SetActive(false);
            selectionBox.SetActive(false);
        }
    }

    public void CameraToBall()
    {
        cameraCurrentLookAt = ballController.myBall.transform.position;
        currentHeigth = (int)(ballController.myBall.transform.position.y / 0.5f);
    }

    public void Restartlevel()
    {
        // Every part is restarted and reactivated, and each destroyed part is rebuilt from every
        // prefab with its index before the list is cleared.
        ballController.Clear();
        foreach (LevelPart temp in levelParts)
        {
            temp.Restart();
            temp.Activate();
        }
        foreach (DestroyedPart dp in destroyedParts)
        {
            foreach (GameObject temp in partsPrefab)
            {
                if (temp.GetComponent<LevelPart>().index == dp.index)
                {
                    Instantiate(temp, dp.position, dp.rotation);
                }
            }
        }
        destroyedParts.Clear();
    }

    public void EditorToggle()
    {
        Debug.Log(editMode);
        // Leaving the editor returns to play through Restartlevel.
        editMode = UIToggle.current.value;
        if (!editMode)
        {
            ballController.Clear();
            gui.blockListTween.PlayReverse();
            CloseAllGroups();
            Restartlevel();

        }
        else
        {

            // Entering the editor centers the camera on the ball and restarts the parts without
            // activating them.
            CameraToBall();
            ballController.Clear();
           

            gui.blockListTween.PlayForward();

            foreach (LevelPart temp in levelParts)
            {
                temp.Restart();
            }
            foreach (DestroyedPart dp in destroyedParts)
            {
                foreach (GameObject temp in partsPrefab)
                {
                    if (temp.GetComponent<LevelPart>().index == dp.index)
                    {
                        Instantiate(temp, dp.position, dp.rotation);
                    }
                }
            }
            destroyedParts.Clear();
        }
        // The preview is removed either way; LateUpdate creates a new one the next time the editor
        // view runs.
        if (currentSelectedObject)
            Destroy(currentSelectedObject);
    }

    public void SelectGroup1()
    {
        OpenSomeGroup(1);
    }

    public void SelectGroup2()
    {
        OpenSomeGroup(2);
    }

    public void SelectGroup3()
    {
        OpenSomeGroup(3);
    }

    public void SelectGroup4()
    {
        OpenSomeGroup(4);
    }

    public void SelectGroup5()
    {
        OpenSomeGroup(5);
    }

    public void SelectGroup6()
    {
        OpenSomeGroup(6);
    }

    public void SelectGroup7()
    {
        OpenSomeGroup(7);
    }

    public void SelectGroup8()
    {
        OpenSomeGroup(8);
    }

    public void SelectGroup9()
    {
        OpenSomeGroup(9);
    }

    public void SelectByIndex()
    {
        // The pressed button's sprite name is read as a part index, such as "12".
        int index = int.Parse(UIButton.current.GetComponent<UISprite>().spriteName);
        currentSelectedPrefab = index;

        gui.currentSelectedSprite.spriteName = index.ToString();
        if (currentSelectedObject)
        {
            Destroy(currentSelectedObject);
        }
        foreach (GameObject temp in partsPrefab)
        {
            if (temp.GetComponent<LevelPart>().index == index)
            {
                currentSelectedObject = Instantiate(temp, lastKnownPosition, temp.transform.rotation) as GameObject;
                if (currentSelectedObject.GetComponent<StartBlock>())
                {
                    currentSelectedObject.GetComponent<StartBlock>().editorMode = true;
                }
                // currentSelectedPrefab becomes the list position of the matching prefab, which
                // LateUpdate indexes with; if no prefab matches, it keeps the raw index from the
                // sprite name.
                currentSelectedPrefab = partsPrefab.IndexOf(temp);
            }
        }

        // The preview's collider is turned off while it follows the cursor; Place turns it on only
        // for the copy.
        if (currentSelectedObject.collider)
        {
            currentSelectedObject.collider.enabled = false;
        }

        CloseAllGroups();
    }
}
