/*
 * Declares the observer side: implementers receive each FrameRecept through Update.
 */
using CrossCutting.Settings;

namespace CrossCutting.Patterns.ObserverPattern;

public interface IObserver
{
    void Update(FrameRecept frameRecept);
}
