/*
 * Wraps a list of notification log ids in one object; the list is null until assigned.
 */
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.MyActivity
{
    public class NotificationIdContainer
    {
        public List<long> NotificationLogIds { get; set; }
    }
}
