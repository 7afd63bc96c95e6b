namespace AI
{
    /// <summary>
    /// A task group's condition: false stops the group.
    /// </summary>
    public interface ICondition
    {
        bool check(float dt, IAIObject owner);
    }
}
