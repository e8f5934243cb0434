/*
 * Measures frame rate every updateInterval seconds of real time and tracks the lowest and highest
 * readings. It also samples one reading each 30 seconds of game time, and after ten samples it
 * sends min, average and max as an FPS event.
 */
using UnityEngine;

public class myFps : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private double lastInterval;
    private int frames = 0;
    private float fps;
    private float lastTime; //上一次的时间
    private float curTime;//现在的时间

    //平均帧数
    private int fpsCount = 0;
    //最小帧数
    private float minFps = 0;
    private float avgFps = 0;
    //最大帧数
    private float maxFps = 0;


    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;

        lastTime = Time.time;

    }

    // Update is called once per frame
    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            //获得当前帧数
            fps = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;

            //最小
            if (minFps == 0 || fps < minFps)
            {
                minFps = fps;
            }


            //最大
            if (fps > maxFps)
            {
                maxFps = fps;
            }

            //平均
            //获得当前的时间
            curTime = Time.time;
            // Uses scaled Time.time, so a time scale below 1 spaces samples further apart in real
            // time.
            if (curTime - lastTime >= 30)
            {
                fpsCount++;
                avgFps += fps;
                lastTime = curTime;
            }

            //30s == 1次  30x10 = 300 = 5分钟  发送最大 平均 最小
            if (fpsCount == 10)
            {
                //求平均值
                avgFps = avgFps / 10;
                fpsCount = 0;
                // Min and max are never reset, so each event reports the extremes since Start.
                Singleton<FireBaseStats>.Instance.SendEvent("FPS", "min:" + minFps + "--avg:" + avgFps + "--max:" + maxFps,string.Empty); 
                avgFps = 0;

            }

        }
    }
}
