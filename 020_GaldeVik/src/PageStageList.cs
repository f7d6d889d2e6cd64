/*
 * A list of AsyncOperation stages with private wrappers around List's Add, Remove and RemoveAt.
 */
using System.Collections.Generic;

internal class PageStageList : List<AsyncOperation>
{
  internal PageStageList()
  {
  }

  private void AddStage(AsyncOperation stage)
  {
    Add(stage);
  }

  private void RemoveStage(AsyncOperation stage)
  {
    Remove(stage);
  }

  private void RemoveStageAt(int index)
  {
    RemoveAt(index);
  }
}
