/*
 * Debug panel that collects buttons, sliders and input fields by name into named groups and turns
 * them into UI objects. Registration methods only record data and set a dirty flag. Update waits
 * until local settings are loaded and cheats are allowed by the "allowCheats" setting or a debug
 * build. It then toggles the panel by inspector flag or device shake, and while the panel is shown
 * ShowUI rebuilds all group objects whenever they are dirty. Hidden groups keep their names but
 * move their entries to separate dictionaries, so rebuilds skip them.
 */
using System;
using System.Collections.Generic;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CheatUI : MonoBehaviourSingleton<CheatUI>
{
    /// <summary>
    /// Requested state from the Inspector; Update compares it with isEnabled to decide whether to
    /// toggle. The Enabled setter keeps it in step, so the flag does not toggle the panel straight
    /// back.
    /// </summary>
    public bool enableFromInspector;
    /// <summary>
    /// Static, so the shown state is shared by every CheatUI instance.
    /// </summary>
    static bool isEnabled = false;
    /// <summary>
    /// Vertical distance between consecutive controls; the n-th control sits at y =
    /// -elementsHeightSpace * n.
    /// </summary>
    public int elementsHeightSpace = 120;
    public int groupWidthSpace = 100;

    /// <summary>
    /// Maps a group name to the ordered names of its controls, and that order sets the layout
    /// order. A name's kind is found by looking it up in buttons, sliders and inputTexts, in that
    /// order.
    /// </summary>
    Dictionary<string, List<string>> groups;
    Dictionary<string, Action> buttons;
    Dictionary<string, SliderData> sliders;
    Dictionary<string, InputField> inputTexts;

    /// <summary>
    /// Entries moved here by HideGroup and back by ShowGroup; while an entry is here, ShowUI finds
    /// no live entry for its name and skips it.
    /// </summary>
    Dictionary<string, Action> hidden_buttons;
    Dictionary<string, SliderData> hidden_sliders;
    Dictionary<string, InputField> hidden_inputTexts;


    Dictionary<string, string> texts;
    GUIStyle GUIStyle;
    public Transform uiGameObjectsParent;
    /// <summary>
    /// Root GameObject built for each group under uiGameObjectsParent, destroyed and rebuilt on
    /// each ShowUI pass.
    /// </summary>
    Dictionary<string, GameObject> groupsParents;
    public GameObject uiButton;
    public GameObject uiInputField;
    public GameObject textField;
    public GameObject uiSlider;

    /// <summary>
    /// Set by every change to the registered controls; ShowUI does nothing until it is set.
    /// </summary>
    bool dirty;
    /// <summary>
    /// Time.fixedTime of the last toggle, used to ignore toggle requests for 2 seconds after one.
    /// </summary>
    float lastChangeTime;
    /// <summary>
    /// Time accumulated towards a toggle; it is reset only when a toggle happens, so separate short
    /// shakes add up.
    /// </summary>
    float elapsedTime;

    public void SetDirty()
    {
        dirty = true;
    }

    void Start()
    {
        groups = new Dictionary<string, List<string>>();
        buttons = new Dictionary<string, Action>();
        sliders = new Dictionary<string, SliderData>();
        inputTexts = new Dictionary<string, InputField>();

        hidden_buttons = new Dictionary<string, Action>();
        hidden_sliders = new Dictionary<string, SliderData>();
        hidden_inputTexts = new Dictionary<string, InputField>();
        groupsParents = new Dictionary<string, GameObject>();
        // The panel root starts hidden; CheckIsCheatEnabled shows it once Enabled is true.
        uiGameObjectsParent.gameObject.SetActive(false);
    }

    public bool Enabled
    {
        get { return isEnabled; }
        set
        {
            // Recording the time here makes Update wait 2 seconds before the next toggle, whether
            // the change came from a shake or from a caller.
            lastChangeTime = Time.fixedTime;
            enableFromInspector = value;
            isEnabled = value;
        }
    }

    void Update()
    {
        // Nothing happens until local settings are loaded, since the allowCheats value is read
        // from them every frame.
        if (Game.Settings.LocalProperties.Initialized)
        {

            var str = Game.Settings.LocalProperties.GetString("allowCheats");
    
            bool cheatEnabled = str == "true";
            if (cheatEnabled || Debug.isDebugBuild)
            {
                //check proper time before change
                var currenttime = Time.fixedTime;
                // No toggling is considered within 2 seconds of the last change, so one shake
                // cannot switch the panel on and then straight off.
                if ((currenttime - lastChangeTime) > 2)
                {

                    if (!isEnabled)
                    {
                        //turn on if activate from inspector or if move device fast
                        if (enableFromInspector || Input.acceleration.magnitude > 2.0f)
                        {
                            elapsedTime += Time.deltaTime;
                        }
                        // Turning on needs more than 0.15 s of accumulated time and turning off
                        // more than 0.1 s. At 60 fps that is about 10 and 7 frames of acceleration
                        // above 2, or of a changed inspector flag.
                        if (elapsedTime > 0.15f)
                        {
                            Enabled = true;
                            elapsedTime = 0;
                        }

                    }
                    else
                    {
                        //turn off if deactivate from inspector or if move device fast
                        if (!enableFromInspector || Input.acceleration.magnitude > 2.0f)
                        {
                            elapsedTime += Time.deltaTime;
                        }
                        if (elapsedTime > 0.1f)
                        {
                            Enabled = false;
                            elapsedTime = 0;
                        }
                    }
                }
                // Runs every frame while cheats are allowed, keeping the root's active state in
                // line with isEnabled.
                CheckIsCheatEnabled();
            }
            else
            {
                // Deactivating its own GameObject also stops Update, so the check is not repeated
                // and the panel stays off.
                gameObject.SetActive(false);
            }
        }
    }

    void CheckIsCheatEnabled()
    {
        if (isEnabled)
        {
            uiGameObjectsParent.gameObject.SetActive(true);
            ShowUI();

        }
        else
        {
            uiGameObjectsParent.gameObject.SetActive(false);
        }
    }

    void ShowUI()
    {
        if (!dirty) return;
        // current counts placed controls across all groups and is not reset per group, so all
        // groups stack in one column. For example, if group A with two buttons is enumerated
        // before group B with one slider, the slider gets index 2, y = -240 with the default
        // spacing of 120.
        var current = 0;
        foreach (KeyValuePair<string, List<string>> group in groups)
        {
            // The old group object is destroyed even when the group is now empty, so a cleared
            // group disappears from the panel.
            if (groupsParents.ContainsKey(group.Key)) Destroy(groupsParents[group.Key]);
            if (group.Value.Count > 0)
            {
                CreateGroupParent(group.Key);
				foreach (var name in group.Value)
				{
					if (buttons.ContainsKey(name))
					{
						CreateButton(groupsParents[group.Key], name, buttons[name], current);
					}
					else if (sliders.ContainsKey(name))
					{
						CreateSlider(groupsParents[group.Key], name, sliders[name], current);
					}
					else if (inputTexts.ContainsKey(name))
					{
						CreateInputText(groupsParents[group.Key], name, current);
					}
					else
					{
						// A name with no live entry, such as one in a hidden group, takes no slot:
						// this decrement cancels the increment below.
						current--;
					}
					current++;
				}
            }
        }
        dirty = false;
    }

    void CreateGroupParent(string name)
    {
        groupsParents[name] = new GameObject();
        groupsParents[name].AddComponent<RectTransform>();
        groupsParents[name].transform.SetParent(uiGameObjectsParent, false);
        groupsParents[name].name = "CheatGroup " + name;
    }

    void CreateButton(GameObject parent, string name, Action onPress, int idx)
    {
        var button = Instantiate(uiButton, Vector3.zero, Quaternion.identity);
        button.transform.SetParent(parent.transform, false);
        // The label is the CheatTool text registered under the button's name when that text is
        // non-empty, otherwise the name itself.
        button.name = !string.IsNullOrEmpty(CheatTool.Instance.GetText(name)) ? CheatTool.Instance.GetText(name) : name;
        button.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -elementsHeightSpace * idx, 0);
        // The lambda calls the onPress captured at build time; a later AddButton with the same
        // name takes effect only after the next rebuild.
        button.GetComponent<Button>().onClick.AddListener(() => onPress());

        button.GetComponentInChildren<Text>().text = button.name;
    }

    public void AddButton(string name, Action onPress, string group)
    {
        // Re-adding a name replaces its action, and the Contains check below keeps it from being
        // listed twice in the group.
        buttons[name] = onPress;
        if (!groups.ContainsKey(group))
        {
            groups.Add(group, new List<string>());
        }
        if (!groups[group].Contains(name)) groups[group].Add(name);
        SetDirty();
    }

    public void RemoveButton(string name, string group)
    {
        buttons.Remove(name);
        groups[group].Remove(name);
        SetDirty();
    }

    void CreateSlider(GameObject parent, string name, SliderData sliderData, int idx)
    {
        var text = Instantiate(textField, Vector3.zero, Quaternion.identity);
        text.transform.SetParent(parent.transform, false);
        text.name = name;
        // The label is the name followed directly by the range, e.g. name "Speed" with range 0 to
        // 10 shows "Speed0 to 10".
        text.GetComponentInChildren<Text>().text = name + sliderData.Min + " to " + sliderData.Max;
        text.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -elementsHeightSpace * idx, 0);

        var slider = Instantiate(uiSlider, Vector3.zero, Quaternion.identity);
        slider.transform.SetParent(parent.transform, false);
        slider.name = name;
        // The slider sits 250 units to the right of its label on the same row.
        slider.GetComponent<RectTransform>().anchoredPosition = new Vector3(250, -elementsHeightSpace * idx, 0);
        // Keeping the created Slider in SliderData lets GetSliderValue read the live value the
        // user set.
        sliders[name].mySlider = slider.GetComponent<Slider>();
        sliders[name].mySlider.maxValue = sliderData.Max;
        sliders[name].mySlider.minValue = sliderData.Min;
        sliders[name].mySlider.value = sliderData.CurrentValue;
    }

    public float GetSliderValue(string name)
    {
        // Returns 0 for unknown names and for sliders not yet built by ShowUI.
        if (!sliders.ContainsKey(name) || sliders[name].mySlider == null) return 0;
        return sliders[name].mySlider.value;
    }
    public void AddSlider(string name, float value, string group, float min, float max)
    {

        sliders[name] = new SliderData(min, max, value);
        if (!groups.ContainsKey(group))
        {
            groups.Add(group, new List<string>());
        }
        groups[group].Add(name);
        SetDirty();
    }

    void CreateInputText(GameObject parent, string name, int idx)
    {
        var text = Instantiate(uiInputField, Vector3.zero, Quaternion.identity);
        text.transform.SetParent(parent.transform, false);
        text.name = name + "InputField";
        text.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -elementsHeightSpace * idx, 0);
        // The InputField passed to AddInputText is replaced by the instantiated one, so
        // GetInputTextValue reads what is typed into the panel.
        inputTexts[name] = text.GetComponent<InputField>();
        // Starts with the text stored in CheatTool under the name, which AddInputText set from
        // defaultText.
        inputTexts[name].text = CheatTool.Instance.GetText(name);
    }

    public string GetInputTextValue(string name)
    {
        // Unknown names give an empty string rather than an exception.
        if (!inputTexts.ContainsKey(name)) return string.Empty;
        return inputTexts[name].text;
    }

    public void AddInputText(string name, InputField value, string group, string defaultText = "")
    {
        inputTexts[name] = value;
        CheatTool.Instance.SetText(name, defaultText);
        if (!groups.ContainsKey(group))
        {
            groups.Add(group, new List<string>());
        }
        groups[group].Add(name);
        SetDirty();
    }

    public bool IsGroupActive(string group)
    {
        if (groups == null) return false;
        // A group counts as active only while it lists at least one name. RemoveGroup empties the
        // list but keeps the key, so the group becomes inactive.
        return groups.ContainsKey(group) && groups[group].Count > 0;
    }

    public void RemoveGroup(string group)
    {
        if (!groups.ContainsKey(group)) return;

        // Entries already moved to the hidden dictionaries are not removed here.
        foreach (var name in groups[group])
        {
            if (buttons.ContainsKey(name)) buttons.Remove(name);
            if (sliders.ContainsKey(name)) sliders.Remove(name);
            if (inputTexts.ContainsKey(name)) inputTexts.Remove(name);
        }
        // Clearing the list rather than removing the key lets ShowUI still visit the group and
        // destroy its old objects.
        groups[group].Clear();
        dirty = true;
    }

    public void HideGroup(string group)
    {
        if (!groups.ContainsKey(group)) return;

        // Names already moved are no longer in the live dictionaries, so hiding the same group
        // again moves nothing a second time.
        foreach (var name in groups[group])
        {
            if (buttons.ContainsKey(name))
            {
                hidden_buttons.Add(name, buttons[name]);
                buttons.Remove(name);
            }
            if (sliders.ContainsKey(name))
            {
                hidden_sliders.Add(name, sliders[name]);
                sliders.Remove(name);
            }
            if (inputTexts.ContainsKey(name))
            {
                hidden_inputTexts.Add(name, inputTexts[name]);
                inputTexts.Remove(name);
            }
        }
        dirty = true;
    }

    public void ShowGroup(string group)
    {
        if (!groups.ContainsKey(group)) return;

        // Reverses HideGroup for this group's names; names that are not hidden are left as they
        // are.
        foreach (var name in groups[group])
        {
            if (hidden_buttons.ContainsKey(name))
            {
                buttons.Add(name, hidden_buttons[name]);
                hidden_buttons.Remove(name);
            }
            if (hidden_sliders.ContainsKey(name))
            {
                sliders.Add(name, hidden_sliders[name]);
                hidden_sliders.Remove(name);
            }
            if (hidden_inputTexts.ContainsKey(name))
            {
                inputTexts.Add(name, hidden_inputTexts[name]);
                hidden_inputTexts.Remove(name);
            }
        }
        dirty = true;
    }
}
