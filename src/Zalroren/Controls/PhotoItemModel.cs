/*
 * Two plain data holders for the photo pane. The first is a photo record with a fresh Guid string
 * id and mutable path, name, notes, order and avatar fields. The second is an immutable drag
 * payload that pairs that record with the card and pane it was dragged from. The pane's drop
 * handlers compare SourcePane with themselves to tell a reorder within one pane from a move
 * between panes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
namespace Zalroren.Controls
{
 public class PhotoItemModel
 {
  private string notes;
  private int orderIndex;
  private bool isAvatar;
  private object tag;
  public string Id { get=>this.id; set=>this.id=value; }
  public string StoredPath { get=>storedPath; set=>storedPath=value; }
  public string FullPath { get=>fullPath; set=>fullPath=value; }
  public string DisplayName { get=>displayName; set=>displayName=value; }
  public string Notes { get=>notes; set=>notes=value; }
  public int OrderIndex { get=>orderIndex; set=>orderIndex=value; }
  public bool IsAvatar { get=>isAvatar; set=>isAvatar=value; }
  public object Tag { get=>tag; set=>tag=value; }
  /// <summary>
  /// Each new instance gets its own Guid string. The pane matches items by this Id, so it stays
  /// distinct unless a caller assigns one.
  /// </summary>
  private string id=Guid.NewGuid().ToString();
  private string storedPath=aua.ben.BG();
  private string fullPath=aua.ben.BG();
  private string displayName=aua.ben.BG();
 }
 public class PhotoPaneDragData
 {
  private readonly PhotoItemModel item;
  private readonly Panel sourceCard;
  private readonly PhotoManagementPane sourcePane;
  public PhotoItemModel Item { get=>this.item; }
  public Panel SourceCard { get=>sourceCard; }
  public PhotoManagementPane SourcePane { get=>sourcePane; }
  public PhotoPaneDragData(PhotoItemModel item,Panel sourceCard,PhotoManagementPane sourcePane)
  {
   this.item=item;
   this.sourceCard=sourceCard;
   this.sourcePane=sourcePane;
  }
 }
}
