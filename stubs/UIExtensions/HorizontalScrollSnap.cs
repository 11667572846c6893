// Stand-in for HorizontalScrollSnap, the game's modified copy of the UI Extensions page snapper,
// written from its callers (Views/DialogSettings.cs, Views/DialogAchievements.cs,
// Controllers/DialogAchievements.cs), not from the public library, whose members differ. Declared in
// UnityEngine.UI because the game names it with only `using UnityEngine.UI;`.
// It sits beside a ScrollRect and keeps a page count and the current page. Setup(count, distribute)
// sets the count and runs the given routine (one of this component's Distribute methods) to lay the
// ScrollRect content's active children out as side-by-side pages one view wide; the routine runs again
// whenever the page changes. Going to a page scrolls the content to it and turns on the matching
// Toggle under Pagination (one dot per page).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public GameObject Pagination;

        private int pageCount;
        private int currentPage;
        private Action pageChanged;

        public void Setup(int count, Action distribute)
        {
            pageCount = Mathf.Max(0, count);
            pageChanged = distribute;
            currentPage = Mathf.Clamp(currentPage, 0, Mathf.Max(0, pageCount - 1));
            pageChanged?.Invoke();
            ShowPage();
        }

        /// <summary>
        /// Pages keep their own size and sit left-aligned, page i starting i view widths from the
        /// content's left edge.
        /// </summary>
        public void Distribute2BonusMap()
        {
            LayOutPages(0f);
        }

        /// <summary>
        /// Each child is centred in its page, page i spanning i to i + 1 view widths from the
        /// content's left edge.
        /// </summary>
        public void DistributePages4Languages()
        {
            LayOutPages(0.5f);
        }

        /// <summary>
        /// The page is clamped to the pages set up; nothing happens before Setup. The stand-in does
        /// not animate, so a move is immediate either way.
        /// </summary>
        public void GotoScreen(int screenIndex, bool immediate = false)
        {
            if (pageCount == 0)
            {
                return;
            }
            int page = Mathf.Clamp(screenIndex, 0, pageCount - 1);
            bool changed = page != currentPage;
            currentPage = page;
            if (changed)
            {
                pageChanged?.Invoke();
            }
            ShowPage();
        }

        public int CurrentScreen()
        {
            return currentPage;
        }

        private ScrollRect Scroll => GetComponent<ScrollRect>();

        private float PageWidth()
        {
            ScrollRect scroll = Scroll;
            if (scroll == null)
            {
                return 0f;
            }
            RectTransform view = scroll.viewport != null ? scroll.viewport : scroll.transform as RectTransform;
            return view != null ? view.rect.width : 0f;
        }

        /// <summary>
        /// Widens the content to hold the pages, then places its active children one per page, each
        /// at the given fraction across its page (its pivot set to that fraction) and at the content's
        /// middle height. Positions are set in the content's own space (localPosition, measured from
        /// its pivot like its rect), so they do not depend on the children's anchors.
        /// </summary>
        private void LayOutPages(float pivotX)
        {
            ScrollRect scroll = Scroll;
            RectTransform content = scroll != null ? scroll.content : null;
            if (content == null)
            {
                return;
            }
            float pageWidth = PageWidth();
            List<RectTransform> pages = new List<RectTransform>();
            for (int i = 0; i < content.childCount; i++)
            {
                RectTransform child = content.GetChild(i) as RectTransform;
                if (child != null && child.gameObject.activeSelf)
                {
                    pages.Add(child);
                }
            }

            float width = Mathf.Max(pageCount, pages.Count) * pageWidth;
            Vector2 sizeDelta = content.sizeDelta;
            // sizeDelta is what the rect adds to its anchors' span, so the change in width is added.
            sizeDelta.x += width - content.rect.width;
            content.sizeDelta = sizeDelta;

            Rect contentRect = content.rect;
            for (int i = 0; i < pages.Count; i++)
            {
                RectTransform page = pages[i];
                page.anchorMin = new Vector2(0f, 0.5f);
                page.anchorMax = new Vector2(0f, 0.5f);
                page.pivot = new Vector2(pivotX, 0.5f);
                // Example: 3 pages 100 wide, centred (pivotX 0.5): x = -150 + 50, -150 + 150, -150 + 250.
                page.localPosition = new Vector3(contentRect.xMin + (i + pivotX) * pageWidth, contentRect.center.y, page.localPosition.z);
            }
        }

        private void ShowPage()
        {
            ScrollRect scroll = Scroll;
            if (scroll != null)
            {
                // Page p of n is p / (n - 1) of the way across; a single page needs no scrolling.
                float position = pageCount > 1 ? (float)currentPage / (pageCount - 1) : 0f;
                scroll.SetNormalizedPosition(position, 0);
            }
            ShowPagination();
        }

        private void ShowPagination()
        {
            if (Pagination == null)
            {
                return;
            }
            Transform dots = Pagination.transform;
            // The current dot goes on first, so a ToggleGroup that keeps one dot on lets the others
            // go off.
            if (currentPage < dots.childCount)
            {
                Toggle current = dots.GetChild(currentPage).GetComponent<Toggle>();
                if (current != null)
                {
                    current.isOn = true;
                }
            }
            for (int i = 0; i < dots.childCount; i++)
            {
                Toggle dot = dots.GetChild(i).GetComponent<Toggle>();
                if (dot != null && i != currentPage)
                {
                    dot.isOn = false;
                }
            }
        }
    }
}
