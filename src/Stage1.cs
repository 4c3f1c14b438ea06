/*
 * Registers itself as the game manager, loads conversation 0 and, after 0.2 s, calls
 * Character.ShowShiho, hooks the choice window to serif 23, starts the dialogue and adds HideSiho
 * to run after the dialogue hides. Tapping "ItemLeter" gives item 0 and clears the stage, guarded
 * so repeat taps do nothing.
 */
using UnityEngine;

public class Stage1 : GameManager {

    private bool isGetLetter = false;


    protected override void StagePerStart()
    {

        EscapeGameData.EscapeGame.Instance.GameManager = this;
        LoadStageConversationSerif(0);
        Invoke("SetStartSerif", 0.2f);
    }

    void SetStartSerif()
    {
        int[] serifNo = { 23 };
        System.Action[] actions = { ShowChooseWindow };
        eventDictionary.AddTable(serifNo, actions);

        Character.ShowShiho();
        SetConversaion( StageConversation, SerifCounter,ShowChooseWindow);
        Character.afterHideSerifDelegate += HideSiho;
    }

    void ShowChooseWindow()
    {
        UiManager.ShowChooseWindow();
    }

    protected override void TouchAction(Transform _hit)
    {
        if (_hit.name == "ItemLeter")
        {
            GetLetter();
        }
    }

    void GetLetter()
    {
        if (isGetLetter) return;
        ItemManager.ItemGet(0, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        StageClear();
        isGetLetter = true;
    }
}
