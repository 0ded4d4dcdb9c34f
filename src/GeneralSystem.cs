/*
 * Holds the game's bilingual interface strings in an inspector-editable class. Each frame it
 * applies one inspector flag to cursor visibility and locking. In a fullscreen web player it also
 * resets the screen to the last entry of Screen.resolutions whenever the current size differs.
 */
using UnityEngine;

[System.Serializable]
public class Text
{
    public string gameNameCn = "玄乌 格斗版";
    public string gameNameEn = "Darckrow PK Version";
    public string start = "开始Start";
    public string ifRestart = "再战一轮？FightAgain?";
    public string camp = "阵营Camp";
    public string player = "玩家Player";
    public string computer = "电脑AI";
    public string empty = "空Empty";
    public string yes = "是YES";
    public string no = "否NO";
    public string pausing = "游戏暂停中GamePaused";
    public string goon = "继续Continue";
    public string restart = "重开Restart";
    public string finish = "返回主菜单BackToMenu";
    public string restartTimer = "重开倒计时Countdown";
    public string loading = "加载中...Loading...";
    public string loseTimes = "失败Lose:";
    public string quitGame = "退出游戏？\nQuitGame?";
}
public class GeneralSystem : MonoBehaviour
{
    public bool ifLockCursor = false;

    void Awake()
    {
        Screen.showCursor = !ifLockCursor;
        Screen.lockCursor = ifLockCursor;
    }

    void Update()
    {
        // Reapplied every frame rather than only in Awake, so any change made elsewhere is
        // overwritten by the next frame.
        Screen.showCursor = !ifLockCursor;
        Screen.lockCursor = ifLockCursor;

        //fix webbrowser bug
        if (Application.isWebPlayer && Screen.fullScreen)
        {
            // The last element of Screen.resolutions is the target, and only a mismatch in width
            // or height triggers SetResolution.
            if (Screen.currentResolution.width != Screen.resolutions[Screen.resolutions.Length - 1].width ||
                Screen.currentResolution.height != Screen.resolutions[Screen.resolutions.Length - 1].height)
            {
                Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, true);
            }
        }
    }
}
