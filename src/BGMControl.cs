/*
 * Chooses the background track from the game state held in the BaseState singleton, playing the
 * fight track during a mission and the main track otherwise.
 */
using UnityEngine;

public class BGMControl : Lanvifen.SingleTon<BGMControl>
{

    /// <summary>
    /// 播放BGM
    /// </summary>
    public void BGMPlay(float Volume = 0.2f)
    {

        // Any exception raised while reading the state or starting playback is caught and
        // discarded.
        try
        {
            if (Lanvifen.SingleTon<BaseState>.Instance.StateId == BaseState.stateId.mission)
            {
               AudioManager.Instance.BGMPlay(AUDIO_DEFINE.AUDIO_FIGHTBG, Volume);
            }
            else//mainbg
            {
              AudioManager.Instance.BGMPlay(AUDIO_DEFINE.AUDIO_GAMEBG, Volume);
            }
        }
        catch
        {
           
        }
    }

   

}
