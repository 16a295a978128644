// Stands in for Sitecore: the command and schedule items that the scheduler hands to a task.
using Sitecore.Data.Items;

namespace Sitecore.Tasks
{
    public class CommandItem
    {
        public CommandItem(Item innerItem)
        {
            InnerItem = innerItem;
        }

        public Item InnerItem { get; }
    }

    public class ScheduleItem
    {
        public ScheduleItem(Item innerItem)
        {
            InnerItem = innerItem;
        }

        public Item InnerItem { get; }

        public string Name => InnerItem.Name;
    }
}
