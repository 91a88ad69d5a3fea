/*
 * Lays store pages side by side inside a horizontal ScrollRect, keeps one indicator point per
 * page, and snaps the view to the current page. A drag that ends past the current page's target
 * moves exactly one page forward or back. SetPage updates the points, the rarity panel and the
 * line colour and raises store events. Every frame that is not part of a drag, Update eases the
 * scroll position toward currentPage / (pages - 1).
 */
namespace Telretor.Application.Entities
{

    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using System.Collections.Generic;
    using DG.Tweening;
    using Telretor.Managers;
    using Telretor.Application.Managers;
    using Telretor.Entities;

    public class PagesScroll : Node, IEndDragHandler, IBeginDragHandler
    {
        public ScrollRect scrollRect;
        public Node content;
        public RarityPanel rarityPanel;
        public Node rarityLine;
        public Node pointsParent;

        protected List<StoreElementsPage> pages = new List<StoreElementsPage>();
        protected List<PagePoint> pagePoints = new List<PagePoint>();

        protected int currentPage;
        
        protected float screenScaleFactor;
        protected float screenWidth;
        protected bool isDragging;

        protected void Awake()
        {
            // Widths live in a virtual space where the screen is 1920 units tall. A 1440 x 2560
            // screen gives a factor of 0.75 and a width of 1080.
            screenScaleFactor = (1920f / Screen.height);
            screenWidth = Screen.width * screenScaleFactor;
            isDragging = false;
        }

        public void OnBeginDrag(PointerEventData data)
        {
            isDragging = true;
        }

        public void OnEndDrag(PointerEventData data)
        {
            isDragging = false;

            // A positive value means the view was dragged past the target toward later pages. The
            // 0.001 dead zone ignores tiny drags.
            float horizontal = scrollRect.horizontalNormalizedPosition - GetHorizontalScrollTarget();

            if (horizontal > 0.001f)
            {
                if (currentPage < pages.Count - 1)
                {
                    SetPage(currentPage + 1, true);
                }
            }

            if (horizontal < -0.001f)
            {
                if (currentPage > 0)
                {
                    SetPage(currentPage - 1, true);
                }
            }
        }

        public void AddPage(StoreElementsPage page)
        {
            page.SetParent(content, false);
            pages.Add(page);

            float padding = 20;

            // Example with screenWidth 1080 and page width 800, so virtualPosition is 140. The
            // first page sits at 1080 - 0 - 540 = 540 and the content is 540 + 400 + 140 = 1080
            // wide. The second page sits at 2160 - 160 - 540 = 1460 and the content grows to 2000.
            float virtualPosition = (screenWidth - page.GetWidth()) / 2;
            float totalPagesWidth = (virtualPosition + padding) * (pages.Count - 1);
            float posX = (screenWidth * pages.Count) - totalPagesWidth - (screenWidth / 2);

            page.SetPositionX(posX);

            PagePoint pagePoint = PoolsManager.CreateElement<PagePoint>();
            pagePoint.SetParent(pointsParent, false);
            pagePoints.Add(pagePoint);

            content.SetWidth(posX + page.GetWidth() / 2 + virtualPosition);
        }

        public void Reset()
        {
            // Both the pools and the local lists are emptied, so AddPage can rebuild the pages
            // from scratch.
            PoolsManager.GetPool<StoreElementsPage>().Clear();
            pages.Clear();

            PoolsManager.GetPool<PagePoint>().Clear();
            pagePoints.Clear();
        }

        public void SetPage(int page, bool animated = false)
        {
            // The index is not range-checked here; OnEndDrag checks the bounds itself before
            // calling.
            currentPage = page;

            UpdatePoint();

            ItemsManager.BikeData.Rarity rarity = ItemsManager.GetPageRarity(page);

            rarityPanel.SetRarity(rarity, animated);
            Events.OnStoreDownTitleChanged(rarity);

            if (animated)
            {
                Events.OnStorePageScrolled();
                rarityLine.Sequence(rarityLine.Color(0.15f, ItemsManager.GetRarityColor(rarity)).SetEase(Ease.InSine));
            }
            else
            {
                rarityLine.SetColor(ItemsManager.GetRarityColor(rarity));
            }

            if (!animated)
            {
                // Only the instant path jumps the scroll. When animated, Update eases toward the
                // new target instead.
                scrollRect.horizontalNormalizedPosition = GetHorizontalScrollTarget();
            }
        }

        public void UpdatePoint()
        {
            for (int i = 0; i < pagePoints.Count; i++)
            {
                pagePoints[i].SetCheckmark(i == currentPage);
            }
        }

        protected void Update()
        {
            if (!isDragging)
            {
                scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, GetHorizontalScrollTarget(), Time.deltaTime * 15);
            }
        }

        protected float GetHorizontalScrollTarget()
        {
            // With zero or one page the target is 0, which avoids dividing by zero. Otherwise page
            // 2 of 5 gives 2 / 4 = 0.5.
            if (pages.Count <= 1)
            {
                return 0;
            }

            return (float)currentPage / (pages.Count - 1);
        }
    }
}
