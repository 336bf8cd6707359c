/*
 * Describes a managed document: its metadata in FileInfo, tree links through Parent and the
 * comma-separated Childs list, and an optional thumbnail image. The thumbnail is not written to
 * XML directly. ThumbnailSerialized carries it as PNG bytes under the element name "Thumbnail" and
 * rebuilds the image when read back. ToListViewItem turns the object into a list row and adds the
 * thumbnail to a shared image list. Clone copies the whole object graph through binary
 * serialization, which is why both classes here are marked Serializable.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml.Serialization;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;

namespace LorreLor.DisconnectedSystem.Entities.DocumentManagement
{
    [Serializable]
    public class DocumentManagementObject : ICloneable
    {
        public DocumentManagementObject()
        {
            // FileInfo starts out non-null, so ToListViewItem can read Titel and Author without a
            // check unless a caller later sets it to null.
            FileInfo = new MetainformationObject();
        }

        public MetainformationObject FileInfo { get; set; }

        public bool NewlyCreatedDocument { get; set; }

        public int? Internalid { get; set; }
        public string Index { get; set; }
        public string Table { get; set; }
        public string Diskfilename { get; set; }
        public string FileType { get; set; }
        public int? Parent { get; set; }
        public string Childs { get; set; }
        public int? FileSize { get; set; }
        [XmlIgnore]
        public Image Thumbnail { get; set; }

        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [XmlElement("Thumbnail")]
        public byte[] ThumbnailSerialized
        {
            get
            {
                // Encodes the current image again on every read, so each get returns a new array.
                if (Thumbnail == null) return null;
                using (var stream = new MemoryStream())
                {
                    Thumbnail.Save(stream, ImageFormat.Png);
                    return stream.ToArray();
                }
            }
            set
            {
                // A null byte array clears the thumbnail rather than throwing.
                if (value == null)
                {
                    Thumbnail = null;
                    return;
                }
                else
                {
                    // The stream stays open, as the bitmap reads from it for its whole lifetime.
                    Thumbnail = new Bitmap(new MemoryStream(value));
                }
            }
        }

        public string TableInfo { get; set; }
        public string IndexInfo { get; set; }
        public string CloudId { get; set; }
        public string SourceFile { get; set; }

        /// <summary>
        /// Sub-item columns are author, size, creation date (added only when set), and child count.
        /// A missing date shifts the child count one column to the left.
        /// </summary>
        public ListViewItem ToListViewItem(ref ImageList ilist)
        {
            ListViewItem item = new ListViewItem(FileInfo.Titel);
            item.Name = Diskfilename;
            item.SubItems.Add(FileInfo.Author);
            // A null FileSize gives an empty string here.
            item.SubItems.Add(FileSize.ToString());
            if (FileInfo.Created.HasValue)
            {
                item.SubItems.Add(FileInfo.Created.ToDateString());
            }
            if (!string.IsNullOrWhiteSpace(Childs))
            {
                char[] separators = { ',' };
                // Counts the comma-separated entries: "3,7,9" gives 3, and "3,,9" also gives 3
                // because empty entries are kept.
                var count = Childs.Split(separators).Length;
                item.SubItems.Add(count.ToString());
            }
            else
            {
                item.SubItems.Add("0");
            }

            // Tag keeps a reference to this object, so handlers can get the document back from a
            // selected item.
            item.Tag = this;
            if (ilist != null)
            {
                if (Thumbnail != null) ilist.Images.Add(Thumbnail);
                // Points the item at the last image in the list, which is the thumbnail just
                // added; a document without a thumbnail gets no image.
                item.ImageIndex = Thumbnail != null ? ilist.Images.Count - 1 : -1;
            }

            return item;
        }

        public bool InTrash { get; set; }

        public int? SuccessorId { get; set; }

        public Object Clone()
		{
			// Serializing and deserializing gives a copy that shares no references with this
			// instance.
			MemoryStream stream = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();

			formatter.Serialize(stream, this);
			// The stream must be rewound to the start before Deserialize can read what was just
			// written.
			stream.Position = 0;

			var rValue = formatter.Deserialize(stream);
			stream.Close();

			var retVal = rValue as DocumentManagementObject;
            if (retVal != null) return retVal;
		    return new ObservationStorage();
		}
    }
    [Serializable]
    public class MetainformationObject
    {
        public string Titel { get; set;}
        public string Author { get; set;}
        public string Category { get; set;}
        public string Keywords { get; set;}
        public string Comments { get; set; }
        public string Towhom { get; set;}
        public string FullText { get; set;}
        public DateTime? Created { get; set; }
        public int? VirtualDirectoryId { get; set;}

        public string VesselName { get; set; }
        public string ImoNumber { get; set; }
        public string CrewName { get; set; }
        public int? CrewId { get; set; }

        public DateTime? IssueDate { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? NextVerificationDate { get; set; }
        public bool IsActive { get; set; }
        public int DocumentType { get; set; }

        public string ResponsibleName { get; set; }

        public int? ResponsibleId { get; set; }

        public bool IsCertificate { get; set; } 
    }
}
