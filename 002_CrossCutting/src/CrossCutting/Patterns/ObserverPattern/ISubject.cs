/*
 * A subject contract that only lets IObserver instances attach and detach.
 */
namespace CrossCutting.Patterns.ObserverPattern;

public interface ISubject
{
    void Attach(IObserver observer);
    void Detach(IObserver observer);
}
