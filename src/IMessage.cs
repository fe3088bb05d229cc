/// <summary>
/// Marks a message object passed between the game's parts.
/// </summary>
public interface IMessage
{
}
