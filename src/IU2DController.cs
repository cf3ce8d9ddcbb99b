/// <summary>
/// Manages attached U2DController instances: it looks them up by name, by System.Type or by generic
/// type, and adds, removes or clears them.
/// </summary>
public interface IU2DController
{
    U2DController Controller(string name);

    U2DController Controller(System.Type type);

    U2DController Controller<T>();

    void AddController(U2DController c);

    void RemoveController(U2DController c);

    void ClearControllers();
}
