// Stand-in for Microsoft.Exchange.WebServices.Data, the EWS client library that ExchangeOAuth
// calls. No registry serves it and Exchange Online can't be reached here, so ExchangeService holds
// the mailbox in memory: the items of the Inbox and the folders below the root. Only the members
// that ExchangeOAuth calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// The token is dropped in this stub; in the library, these credentials carry it as the OAuth
    /// bearer token on every request to the server.
    /// </summary>
    public enum WellKnownFolderName
    {
        MsgFolderRoot,
        Inbox,
    }

    public enum BasePropertySet
    {
        IdOnly,
    }

    public enum FolderTraversal
    {
        Deep,
    }

    public class OAuthCredentials
    {
        public OAuthCredentials(string token)
        {
        }
    }

    public class ExchangeService
    {
        internal List<Item> InboxItems { get; } = new();
        internal List<Folder> Folders { get; } = new();

        public Uri Url { get; set; }
        public OAuthCredentials Credentials { get; set; }

        /// <summary>
        /// Only the Inbox holds items here.
        /// </summary>
        public FindItemsResults<Item> FindItems(WellKnownFolderName parentFolderName, SearchFilter searchFilter, ItemView view)
        {
            List<Item> found = InboxItems.Where(searchFilter.Matches).ToList();
            List<Item> page = found.Skip(view.Offset).Take(view.PageSize).ToList();
            int nextPageOffset = view.Offset + page.Count;
            return new FindItemsResults<Item>(page, found.Count, nextPageOffset < found.Count ? nextPageOffset : null);
        }

        /// <summary>
        /// Every folder is saved directly below the root, so a deep search finds them all.
        /// </summary>
        public FindFoldersResults FindFolders(WellKnownFolderName parentFolderName, FolderView view)
        {
            // The parent folder and the view's Traversal and PropertySet are ignored here; the
            // library sends them to the server, which searches with them.
            return new FindFoldersResults(Folders.Take(view.PageSize).ToList());
        }
    }

    public class PropertyDefinition
    {
        internal PropertyDefinition(Func<object, object> getValue)
        {
            GetValue = getValue;
        }

        internal Func<object, object> GetValue { get; }
    }

    public static class ItemSchema
    {
        public static readonly PropertyDefinition DateTimeReceived = new(item => ((Item)item).DateTimeReceived);
    }

    public static class FolderSchema
    {
        public static readonly PropertyDefinition DisplayName = new(folder => ((Folder)folder).DisplayName);
    }

    public class PropertySet
    {
        /// <summary>
        /// The requested properties are dropped in this stub; the library uses them to choose which
        /// properties the server returns.
        /// </summary>
        public PropertySet(BasePropertySet basePropertySet, params PropertyDefinition[] additionalProperties)
        {
        }
    }

    public abstract class SearchFilter
    {
        internal abstract bool Matches(Item item);

        public class IsGreaterThan : SearchFilter
        {
            readonly PropertyDefinition propertyDefinition;
            readonly object value;

            public IsGreaterThan(PropertyDefinition propertyDefinition, object value)
            {
                this.propertyDefinition = propertyDefinition;
                this.value = value;
            }

            internal override bool Matches(Item item)
            {
                return ((IComparable)propertyDefinition.GetValue(item)).CompareTo(value) > 0;
            }
        }
    }

    public class ItemView
    {
        public ItemView(int pageSize)
        {
            PageSize = pageSize;
        }

        public int PageSize { get; }
        public int Offset { get; set; }
    }

    public class FolderView
    {
        public FolderView(int pageSize)
        {
            PageSize = pageSize;
        }

        public int PageSize { get; }
        public PropertySet PropertySet { get; set; }
        public FolderTraversal Traversal { get; set; }
    }

    public class FindItemsResults<T> : IEnumerable<T>
    {
        readonly List<T> items;

        internal FindItemsResults(List<T> items, int totalCount, int? nextPageOffset)
        {
            this.items = items;
            TotalCount = totalCount;
            NextPageOffset = nextPageOffset;
        }

        public int TotalCount { get; }
        public int? NextPageOffset { get; }
        public bool MoreAvailable => NextPageOffset != null;

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FindFoldersResults
    {
        internal FindFoldersResults(List<Folder> folders)
        {
            Folders = folders;
        }

        public List<Folder> Folders { get; }
    }

    public class Item
    {
        internal ExchangeService Service { get; set; }

        public string Subject { get; internal set; }
        public DateTime DateTimeReceived { get; internal set; }
        public List<Attachment> Attachments { get; } = new();
        public bool HasAttachments => Attachments.Count > 0;

        /// <summary>
        /// An item in memory already holds all its properties.
        /// </summary>
        public void Load()
        {
        }

        /// <summary>
        /// Moves the item from the Inbox into the saved folder with that id.
        /// </summary>
        public Item Move(FolderId destinationFolderId)
        {
            Folder folder = Service.Folders.Single(f => f.Id == destinationFolderId);
            Service.InboxItems.Remove(this);
            folder.Items.Add(this);
            return this;
        }
    }

    public class EmailMessage : Item
    {
        public string InternetMessageId { get; internal set; }
    }

    public class Attachment
    {
        public string Name { get; internal set; }
    }

    public class FileAttachment : Attachment
    {
        internal byte[] Content { get; set; } = new byte[0];

        public void Load(Stream stream)
        {
            stream.Write(Content, 0, Content.Length);
        }
    }

    public class FolderId
    {
    }

    public class Folder
    {
        readonly ExchangeService service;

        public Folder(ExchangeService service)
        {
            this.service = service;
        }

        internal List<Item> Items { get; } = new();

        public string DisplayName { get; set; }
        public FolderId Id { get; private set; }

        /// <summary>
        /// Creates the folder below the root of the mailbox.
        /// </summary>
        public void Save(WellKnownFolderName parentFolderName)
        {
            Id = new FolderId();
            service.Folders.Add(this);
        }
    }
}
