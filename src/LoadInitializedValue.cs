using UnityEngine;


public class LoadInitializedValue : MonoBehaviour
{
    /// <summary>
    /// Checks in Awake, ahead of any Start that reads pairedInformation.
    /// </summary>
    void Awake()
    {
        //대전 서버로 실행하지 않고 씬을 하던 에디터상으로 실행했을 경우
        if(OnlineLoadingCommunicate.pairedInformation == null)
        {
            //싱글 모드로 갑니다.
            OnlineSceneManager.loadSelectMode();
        }
    }
}
