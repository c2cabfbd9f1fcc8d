/*
 * Renders a toggleable menu: clicking the anchor flips a private show flag, and the menu div gets
 * the "show" class while that flag is set. The wrapper div is focusable, so its blur and focusout
 * events close the menu. The component passes itself down as a cascading value named "Dropdown",
 * which lets item content call HandleSelect to close the menu after a choice. Opening raises
 * OnOpen, and each close path raises OnClose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;

namespace Valratra.Meldavo.CRM.Shared.Components.Inputs
{

	public class Dropdown<TItem> : ComponentBase
	{

		#region Parameters

		[Parameter]
		public RenderFragment DropDownBody { get; set; }

		[Parameter]
		public RenderFragment DropDownItems { get; set; }

		[Parameter]
		public EventCallback<TItem> OnSelected { get; set; }

		[Parameter]
		public string ContentCssClass { get; set; }

		[Parameter]
		public string DropDownCssClass { get; set; }

		#endregion

		#region Properties
		private bool show = false;
		private RenderFragment Tip;

		#endregion

		#region Rendering

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "dropdown");
			builder.AddAttribute(2, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, Close));
			builder.AddAttribute(3, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, Close));
			// Without a tabindex a div cannot take focus, and the blur and focusout handlers that
			// close the menu would never fire.
			builder.AddAttribute(4, "tabindex", "1");

			builder.OpenElement(5, "a");
			builder.AddAttribute(6, "class", ContentCssClass + " ");
			builder.AddAttribute(7, "data-toggle", "dropdown2");
			builder.AddAttribute(8, "type", "button");
			builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleShow));
			builder.AddAttribute(10, "aria-haspopup", "true");
			builder.AddAttribute(11, "aria-expanded", "false");
			builder.AddContent(12, DropDownBody);
			builder.CloseElement();

			// Items rendered inside DropDownItems can receive this instance as the "Dropdown"
			// cascading value.
			builder.OpenComponent<CascadingValue<Dropdown<TItem>>>(13);
			builder.AddAttribute(14, "Name", "Dropdown");
			builder.AddAttribute(15, "Value", this);
			builder.AddAttribute(16, "ChildContent", (RenderFragment)(menuBuilder =>
			{
				menuBuilder.OpenElement(17, "div");
				menuBuilder.AddAttribute(18, "class", "dropdown-menu " + DropDownCssClass + " " + (show ? "show" : ""));
				menuBuilder.AddContent(19, DropDownItems);
				menuBuilder.CloseElement();
			}));
			builder.CloseComponent();

			builder.CloseElement();
		}

		#endregion Rendering

		#region Function

		/// <summary>
		/// OnClose runs before the flag is cleared. StateHasChanged is needed because callers may
		/// sit outside this component's own event flow.
		/// </summary>
		public async Task Close()
		{
			await OnClose.InvokeAsync();
			show = false;
			StateHasChanged();
		}
        [Parameter]
        public EventCallback OnOpen { get; set; }

        [Parameter]
        public EventCallback OnClose { get; set; }

		public string event2 { get; set; }

        /// <summary>
        /// Fires OnOpen when the menu is closed and OnClose when it is open, then flips the flag
        /// and re-renders.
        /// </summary>
        public async Task ToggleShow()
		{

            if (!show)
            {
                await OnOpen.InvokeAsync();
            }
            else
            {
                await OnClose.InvokeAsync();

            }
            show = !show;
			StateHasChanged();
		}
		protected override void OnInitialized()
		{
			Tip = DropDownBody;
		}
		/// <summary>
		/// Used by child items after a choice. Unlike Close, it hides the menu before OnClose is
		/// awaited.
		/// </summary>
		public async Task HandleSelect()
		{
			show = false;
			await OnClose.InvokeAsync();
			StateHasChanged();
		}

		#endregion Function

	}

}
