using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalroren.Models
{
    /// <summary>
    /// Một tờ mặt bằng trong dự án: hình ảnh + các pin đánh dấu trên đó
    /// </summary>
    public class FloorPlanSheet
    {
        /// <summary>Id ổn định để sắp xếp tab sau khi lưu JSON.</summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; } = "Tầng mới";

        /// <summary>Ảnh tờ mặt (đồng bộ với ảnh đại diện — giữ để tương thích JSON)</summary>
        public string ImagePath { get; set; } = "";

        public List<Pin> Pins { get; set; } = new List<Pin>();

        /// <summary>Cụm ảnh trên một khu vực mặt bằng</summary>
        public List<PlanPhoto> Photos { get; set; } = new List<PlanPhoto>();

        /// <summary>Zoom hiển thị tóp trên canvas (1 = vừa khung)</summary>
        public float Zoom { get; set; } = 1f;
        public float PanX { get; set; } = 0f;
        public float PanY { get; set; } = 0f;

        /// <summary>Vùng hiển thị vẽ pin — khi lưu, giữ nguyên tờ mặt bằng đã zoom cục bộ</summary>
        public float ViewportX { get; set; }
        public float ViewportY { get; set; }
        public float ViewportW { get; set; } = 1f;
        public float ViewportH { get; set; } = 1f;
        public bool HasCustomViewport { get; set; }
        public bool ZoomLocked { get; set; }

        /// <summary>
        /// Turns a sheet saved with only ImagePath into a one-photo cluster and makes sure one
        /// photo is the avatar. Repeated calls add nothing once Photos is non-empty. A zoom at or
        /// below 0.05, or a viewport width or height at or below 0, falls back to 1.
        /// </summary>
        public void EnsurePhotosInitialized()
        {
            if (Photos == null)
                Photos = new List<PlanPhoto>();

            if (Photos.Count == 0 && !string.IsNullOrEmpty(ImagePath))
            {
                Photos.Add(new PlanPhoto
                {
                    Id = Guid.NewGuid(),
                    ImagePath = ImagePath,
                    Name = string.IsNullOrEmpty(Name) ? "Tầng mới" : Name,
                    IsAvatar = true,
                    Zoom = Zoom > 0.05f ? Zoom : 1f,
                    PanX = PanX,
                    PanY = PanY,
                    ViewportX = ViewportX,
                    ViewportY = ViewportY,
                    ViewportW = ViewportW > 0f ? ViewportW : 1f,
                    ViewportH = ViewportH > 0f ? ViewportH : 1f,
                    HasCustomViewport = HasCustomViewport,
                    ZoomLocked = ZoomLocked
                });
            }

            // Every non-empty list ends up with an avatar. If no photo was flagged, the first one
            // is promoted.
            if (Photos.Count > 0 && !Photos.Any(d => d.IsAvatar))
                Photos[0].IsAvatar = true;

            var avatar = Photos?.FirstOrDefault(d => d.IsAvatar);
            // The sheet viewport is copied only onto an avatar that has none of its own, so a
            // per-photo viewport is never overwritten.
            if (avatar != null && HasCustomViewport && !avatar.HasCustomViewport)
            {
                avatar.ViewportX = ViewportX;
                avatar.ViewportY = ViewportY;
                avatar.ViewportW = ViewportW > 0f ? ViewportW : 1f;
                avatar.ViewportH = ViewportH > 0f ? ViewportH : 1f;
                avatar.HasCustomViewport = true;
                avatar.ZoomLocked = ZoomLocked;
            }

            // This runs last so ImagePath follows the avatar settled above. ImagePath becomes ""
            // when there are no photos.
            SyncSheetImagePath();
        }

        /// <summary>
        /// Reading the avatar calls EnsurePhotosInitialized, which can add a photo and change
        /// IsAvatar flags. The result is null only when the sheet has no photos.
        /// </summary>
        public PlanPhoto GetAvatarPhoto()
        {
            EnsurePhotosInitialized();
            return Photos.FirstOrDefault(d => d.IsAvatar) ?? Photos.FirstOrDefault();
        }

        public void SyncSheetImagePath()
        {
            var avatar = Photos?.FirstOrDefault(d => d.IsAvatar)
                ?? Photos?.FirstOrDefault();
            ImagePath = avatar?.ImagePath ?? "";
        }

        /// <summary>
        /// Đồng bộ khu vực sơ đồ: mỗi khu vực gắn với ảnh đại diện, hoặc cụm ảnh có pin,
        /// hoặc cụm ảnh đầu tiên nếu chưa có pin trên mặt bằng.
        /// </summary>
        public PlanPhoto SyncKeyplanForZone(Pin pin, out bool hasPinOnPlan, out Pin targetPinForPlan)
        {
            // The pin must be non-null. With no photos the method returns null before
            // KeyplanPlanId and KeyplanHasPin are written.
            EnsurePhotosInitialized();
            hasPinOnPlan = false;
            targetPinForPlan = pin;

            if (Photos == null || Photos.Count == 0)
                return null;

            var avatar = GetAvatarPhoto() ?? Photos.FirstOrDefault();

            // The zone is this pin, the pin it links to, and every pin linked to the same root
            // (pin.LinkedPinId, or pin.Id when unlinked). When Pins is null, only the given pin
            // counts.
            var zonePins = Pins == null
                ? new List<Pin> { pin }
                : Pins.Where(p => p.Id == pin.Id
                    || (pin.LinkedPinId.HasValue && p.Id == pin.LinkedPinId.Value)
                    || (p.LinkedPinId.HasValue
                        && p.LinkedPinId.Value == (pin.LinkedPinId ?? pin.Id))).ToList();

            var pinPhotos = Photos.Where(d =>
                zonePins.Any(p => p.HasPinOnPlan(d.Id, d.IsAvatar || (avatar != null && d.Id == avatar.Id)))).ToList();

            PlanPhoto targetPhoto = null;
            if (pinPhotos.Count > 0)
            {
                hasPinOnPlan = true;
                // The avatar is preferred when it carries a zone pin; otherwise the photo with the
                // lowest OrderIndex is used.
                targetPhoto = pinPhotos.FirstOrDefault(d => (avatar != null && d.Id == avatar.Id) || d.IsAvatar)
                    ?? pinPhotos.OrderBy(d => d.OrderIndex).FirstOrDefault()
                    ?? pinPhotos[0];
                // && binds tighter than ||, so this reads as (avatar is non-null and matches) or
                // targetPhoto.IsAvatar.
                var useAvatar = avatar != null && targetPhoto.Id == avatar.Id || targetPhoto.IsAvatar;
                targetPinForPlan = zonePins.FirstOrDefault(p => p.HasPinOnPlan(targetPhoto.Id, useAvatar))
                    ?? pin;
            }
            else
            {
                hasPinOnPlan = false;
                targetPhoto = avatar ?? Photos.FirstOrDefault();
                targetPinForPlan = pin;
            }

            // Only the pin passed in is updated; other pins in the same zone keep their values.
            pin.KeyplanPlanId = targetPhoto?.Id;
            pin.KeyplanHasPin = hasPinOnPlan;
            return targetPhoto;
        }

        /// <summary>Đồng bộ sơ đồ mọi zone (gọi khi mở dự án / trước lưu).</summary>
        public void SyncAllZoneKeyplans()
        {
            EnsurePhotosInitialized();
            if (Pins == null || Pins.Count == 0)
                return;

            // Each pin receives its own zone's result, and the out values are discarded.
            foreach (var pin in Pins)
                SyncKeyplanForZone(pin, out _, out _);
        }
    }

    /// <summary>
    /// Một ảnh mặt bằng trong cụm trên một khu vực
    /// </summary>
    public class PlanPhoto
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string ImagePath { get; set; } = "";

        /// <summary>Tên hiển thị tab ảnh (ví dụ: Ảnh 1)</summary>
        public string Name { get; set; } = "Ảnh 1";

        public string Notes { get; set; } = "";

        public int OrderIndex { get; set; }

        /// <summary>Ảnh đại diện khu vực — khung nhỏ cuối trang</summary>
        public bool IsAvatar { get; set; }

        /// <summary>Zoom riêng từng ảnh trong cụm</summary>
        public float Zoom { get; set; } = 1f;

        public float PanX { get; set; }

        public float PanY { get; set; }

        /// <summary>Khung hiển thị vẽ pin — lưu nguyên khi lưu project</summary>
        public float ViewportX { get; set; }

        public float ViewportY { get; set; }

        public float ViewportW { get; set; } = 1f;

        public float ViewportH { get; set; } = 1f;

        public bool HasCustomViewport { get; set; }

        public bool ZoomLocked { get; set; }

        /// <summary>
        /// Identity is Id alone, so photos with the same Id compare equal even when their paths
        /// differ. Id must not change while a photo sits in a hash-based collection.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is PlanPhoto d && d.Id == Id;

        public override int GetHashCode() => Id.GetHashCode();
    }
}
