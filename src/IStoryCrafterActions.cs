using System.Collections;
using TorvoLor.StoryCrafter;

/// <summary>
/// The base of every custom StoryCrafter Action; a Custom story item stores the name of a class
/// implementing it.
/// </summary>
public interface IStoryCrafterAction
{
}

/// <summary>
/// A custom start: StoryPlayer begins a sequence at such an item when its check passes,
/// instead of at the Start item.
/// </summary>
public interface IStoryCrafterStart : IStoryCrafterAction
{
}

/// <summary>
/// An interface that custom StoryCrafter Actions can implement to be called
/// when checking the current story item when playing a story.
/// This can't be a coroutine and can't stop the story from continue.
/// </summary>
public interface IStoryCrafterCheck : IStoryCrafterAction
{
    /// <summary>
    /// Returns if this item should be considered true or false
    /// </summary>
    bool Check(StoryPlayer player, StoryItem storyItem);
}

/// <summary>
/// An interface that custom StoryCrafter Actions can implement to be called
/// when playing a story.
/// </summary>
public interface IStoryCrafterInstantAction : IStoryCrafterAction
{
    /// <summary>
    /// Executes this action
    /// </summary>
    void Execute(StoryPlayer player, StoryItem storyItem);
}

/// <summary>
/// An interface that custom StoryCrafter Actions can implement to be called
/// when playing a story.
/// </summary>
public interface IStoryCrafterTimedAction : IStoryCrafterAction
{
    /// <summary>
    /// A coroutine that will be run until complete
    /// </summary>
    IEnumerator Execute(StoryPlayer player, StoryItem storyItem);
}
