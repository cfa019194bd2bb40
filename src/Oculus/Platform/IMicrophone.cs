/*
 * Microphone contract: start, stop, and poll for a float sample array.
 */
namespace Oculus.Platform
{
    public interface IMicrophone
    {
        void Start();
        void Stop();
        float[] Update();
    }
}
