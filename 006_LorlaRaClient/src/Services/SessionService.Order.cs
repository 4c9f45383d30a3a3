/*
 * Part of a session service that keeps the current shop, user and order in memory and in step with
 * the server through the order, shop, user and payment provider API services. Order loaders fetch
 * or create an order, store it in the shared Order property and usually recompute its stats and
 * totals; most of them log failures and rethrow. GetProviders filters the cached shop or channel
 * payment providers, which IsSuccessCheckShopETag reloads along with the shop whenever the server
 * ETag differs. The user checks compare ETags the same way and hand a reloaded user to
 * UserInitialize, which also syncs stored credentials for the user's kind.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using LorlaRa.Client.Extensions;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared;
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;
using System.Runtime.CompilerServices;

namespace LorlaRa.Client.Services
{
	public partial class SessionService
	{
		/// <summary>
		/// Returns null when the provider cache it needs is missing. A channel uses its own
		/// providers only if the channel exists in Shop.Channels, has UseCustomPaymentProviders set
		/// and has an entry in the channel dictionary; otherwise it falls back to the shop list.
		/// Providers are kept only if their State matches the subscription's state and they are
		/// available on the current platform. The result is ordered by OrderIndex.
		/// </summary>
		public List<PaymentProviderDisplay> GetProviders(Guid? channelUid)
		{
			// Trial and Free keep Test; Pro and Custom switch to Enabled; any other kind falls
			// through the default case and also stays on Test.
			PaymentProviderState providerState = PaymentProviderState.Test;

			switch (Subscription.Kind)
			{
				case PtSubscriptionKind.Trial:
				case PtSubscriptionKind.Free:

					providerState = PaymentProviderState.Test;

					break;

				case PtSubscriptionKind.Pro:
				case PtSubscriptionKind.Custom:

					providerState = PaymentProviderState.Enabled;

					break;

				default:

					break;
			}

			List<PaymentProviderDisplay> list = null;
			if (channelUid == null)
			{
				if (ShopPaymentProviderDisplays == null)
					return null;

				list = ShopPaymentProviderDisplays
						.Where(x => x.State == providerState)
						.Where(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), true))
							.ToList();

				switch (Subscription.Kind)
				{
					case PtSubscriptionKind.Trial:
					case PtSubscriptionKind.Free:

						// Trial and Free lists hold only Test providers, so an Enabled cash
						// provider is added by hand. Example: a trial shop with a Test card
						// provider and an Enabled, available cash provider gets both. A cash
						// provider already in Test state passed the filter above and fails the
						// Enabled check here, so it is not added twice.
						PaymentProviderDisplay providerCash = ShopPaymentProviderDisplays.FirstOrDefault(x => x.Type.Equals(PaymentProviderType.Cash.ToString(), StringComparison.InvariantCultureIgnoreCase));
						if (providerCash != null && providerCash.State == PaymentProviderState.Enabled && providerCash.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), true))
						{
							list.Add(providerCash);
						}

						break;

					default:

						break;
				}
			}
			else
			{
				if (ChannelsPaymentProviderDisplays == null)
					return null;

				// Shop must be set here, since Shop.Channels is read directly. The cast is valid
				// because channelUid was checked for null above.
				SalesChannel channel = Shop.Channels.FirstOrDefault(x => x.Uid == (Guid)channelUid);
				if (channel != null && channel.UseCustomPaymentProviders && ChannelsPaymentProviderDisplays.ContainsKey((Guid)channelUid))
				{
					list = ChannelsPaymentProviderDisplays[(Guid)channelUid]
							.Where(x => x.State == providerState)
							.Where(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), true))
								.ToList();

					switch (Subscription.Kind)
					{
						case PtSubscriptionKind.Trial:
						case PtSubscriptionKind.Free:

							PaymentProviderDisplay providerCash = ChannelsPaymentProviderDisplays[(Guid)channelUid].FirstOrDefault(x => x.Type.Equals(PaymentProviderType.Cash.ToString(), StringComparison.InvariantCultureIgnoreCase));
							if (providerCash != null && providerCash.State == PaymentProviderState.Enabled && providerCash.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), true))
							{
								list.Add(providerCash);
							}

							break;

						default:

							break;
					}
				}
				else
				{
					// Reached when the channel is unknown, has no custom providers or has no
					// cached list, so it is treated like the shop-level case.
					if (ShopPaymentProviderDisplays == null)
						return null;

					list = ShopPaymentProviderDisplays
							.Where(x => x.State == providerState)
							.Where(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), true))
								.ToList();

					switch (Subscription.Kind)
					{
						case PtSubscriptionKind.Trial:
						case PtSubscriptionKind.Free:

							PaymentProviderDisplay providerCash = ShopPaymentProviderDisplays.FirstOrDefault(x => x.Type.Equals(PaymentProviderType.Cash.ToString(), StringComparison.InvariantCultureIgnoreCase));
							if (providerCash != null && providerCash.State == PaymentProviderState.Enabled && providerCash.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), true))
							{
								list.Add(providerCash);
							}

							break;

						default:

							break;
					}
				}
			}

			return list?.OrderBy(x => x.OrderIndex).ToList();
		}

		public async Task<PaymentProviderWireTransfer?> GetPaymentProviderWireTransfer(Guid channelUid)
		{
			GetPaymentWireTransferResponse response = await paymentProviderApiService.GetPaymentWireTransferAsync(Shop.ShopNumber, channelUid, Shop.IsPreview);
			return response.WireTransfer;
		}

        /// <summary>
        /// Returns true when the local shop's ETag matches the server's (compared
        /// case-insensitively) or when a fresh shop was loaded. Returns false when there is no shop
        /// or the reload returns null.
        /// </summary>
        public async Task<bool> IsSuccessCheckShopETag()
        {
            if (Shop != null)
            {
                string shopEtag = await GetShopETag();
                if (!Shop.ETag.Equals(shopEtag, StringComparison.InvariantCultureIgnoreCase))
                {
                    MpkShop? shopFromServer = await shopApiService.GetShopAsync(Shop.ShopNumber, Shop.Brand, Shop.IsPreview);
                    if (shopFromServer != null)
                    {
                        // Shop is replaced first because the parcel sizes and pro features below
                        // are derived from the new instance.
                        Shop = shopFromServer;

                        ShopParcelSizes = Shop.ShopParcelSizes.GetAsList().ToList();
                        Shop.RefreshProFeatures(Subscription);

                        //Payment Providers
                        try
                        {
                            // If this fails, the previous provider lists stay in place and the
                            // refresh still counts as a success.
                            GetPaymentProvidersResponse response = await paymentProviderApiService.GetPaymentProvidersAsync(Shop.ShopNumber, Shop.IsPreview);
                            ShopPaymentProviderDisplays = response.ShopPaymentProviderDisplays;
                            ChannelsPaymentProviderDisplays = response.ChannelsPaymentProviderDisplays;
                        }
                        catch (Exception)
                        {
                        }

                        // The resource and product caches belong to the old shop version, so they
                        // are emptied to force a reload.
                        SharedResources.Clear();
                        ShopResources.Clear();
                        CacheProducts.Clear();

                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Only an order in Prepare status is requested. On success the mode is set to Shared and
		/// totals are recomputed; on a null result the session is left unchanged.
		/// </summary>
		public async Task<bool> OrderSharedInitialize(Guid orderSharedUId, CancellationToken cancellationToken = default)
		{
            try
			{
                MpkOrder? order = await orderApiService.GetOrderSharedAsync(orderSharedUId, OrderStatus.Prepare, cancellationToken);
                if (order != null)
                {
                    OrderMode = OrderMode.Shared;
                    Order = order;

                    Order.UpdateStatsAndTotals();

                    return true;
                }

                return false;
			}
			catch (Exception ex)
			{
				PtMpkLogger.Create("Unexpected exception - initialize shared order", this, nameof(OrderSharedInitialize))
					.AddParams("OrderSharedUId", orderSharedUId.ToString())
					.Send(null, ex, "SessionService.OrderSharedInitialize", PtLogLevel.Error);
				throw;
			}
		}

		/// <summary>
		/// An order is accepted only if its payment failed (Error, Refused or Rejected) and it
		/// still awaits payment. Any other order returns false and leaves Order and OrderMode
		/// untouched.
		/// </summary>
		public async Task<bool> OrderReCheckoutInitialize(Guid orderUid, CancellationToken cancellationToken = default)
		{
			try
			{
				MpkOrder? order = await orderApiService.GetOrderAsync(string.Empty, orderUid, Shop, OrderStatus.PendingPayment, cancellationToken);
				if (order != null)
				{
					if (order.PaymentStatus == PaymentStatus.Error || order.PaymentStatus == PaymentStatus.Refused || order.PaymentStatus == PaymentStatus.Rejected)
					{
						if (order.OrderStatus == OrderStatus.PendingPayment)
						{
							Order = order;

							Order.UpdateStatsAndTotals();

							OrderMode = OrderMode.ReCheckout;

							return true;
						}
					}
				}

				return false;
			}
			catch (Exception ex)
			{
				PtMpkLogger.Create("Unexpected exception - initialize recheckout order", this, nameof(OrderReCheckoutInitialize))
					.AddParams("OrderUid", orderUid.ToString())
					.Send(null, ex, "SessionService.OrderReCheckoutInitialize", PtLogLevel.Error);
				throw;
			}
		}

		/// <summary>
		/// Marks the payment as Error and clears the ticket fields, then saves the order. The copy
		/// returned by the server is checked with the same rules as OrderReCheckoutInitialize, so
		/// the method can return false even after the reset was written.
		/// </summary>
		public async Task<bool> OrderPaymentReset(string shopNumber, Guid orderUid, CancellationToken cancellationToken = default)
		{
			try
			{
				MpkOrder? order = await orderApiService.GetOrderAsync(shopNumber, orderUid, null, cancellationToken: cancellationToken);
				if (order != null)
				{
					order.PaymentStatus = PaymentStatus.Error;
					order.PaymentTicketUId = null;
					order.PaymentTicketCreateDate = null;

					order = await orderApiService.ReplaceOrderAsync(order);
					if (order != null)
					{
						if (order.PaymentStatus == PaymentStatus.Error || order.PaymentStatus == PaymentStatus.Refused || order.PaymentStatus == PaymentStatus.Rejected)
						{
							if (order.OrderStatus == OrderStatus.PendingPayment)
							{
								Order = order;

								Order.UpdateStatsAndTotals();

								OrderMode = OrderMode.ReCheckout;

								return true;
							}
						}
					}
				}

				return false;
			}
			catch (Exception ex)
			{
				PtMpkLogger.Create("Unexpected exception - reset payment for order", this, nameof(OrderPaymentReset))
					.AddParams("ShopNumber", shopNumber)
					.AddParams("OrderUid", orderUid.ToString())
					.Send(null, ex, "SessionService.OrderPaymentReset", PtLogLevel.Error);
				throw;
			}
		}

		/// <summary>
		/// On success, Order is replaced and totals are recomputed, but OrderMode keeps whatever
		/// value it had.
		/// </summary>
		public async Task<bool> OrderExistsInitialize(string shopNumber, Guid orderUid, CancellationToken cancellationToken = default)
		{
			try
			{
				// Only a Prepare order is accepted; with a signed-in user it must also belong to
				// that user, while with no user any matching order is taken.
				MpkOrder? order = await orderApiService.GetOrderAsync(shopNumber, orderUid, Shop, OrderStatus.Prepare, cancellationToken);
				if (order != null)
				{
					if (order.OrderStatus == OrderStatus.Prepare)
					{
						if (User != null)
						{
							if (User.Uid == order.UserUId)
							{
								Order = order;
								Order.UpdateStatsAndTotals();

								return true;
							}
							else
							{
								//Utente diverso
								return false;
							}
						}
						else
						{
							Order = order;
							Order.UpdateStatsAndTotals();

							return true;
						}
					}
				}

				return false;
			}
			catch (Exception ex)
			{
				PtMpkLogger.Create("Unexpected exception - initialize order", this, nameof(OrderExistsInitialize))
					.AddParams("ShopNumber", shopNumber)
					.AddParams("OrderUid", orderUid.ToString())
					.Send(null, ex, "SessionService.OrderExistsInitialize", PtLogLevel.Error);
				throw;
			}
		}

		/// <summary>
		/// Same fetch as OrderExistsInitialize, but without the status and user checks: any
		/// non-null order becomes the current one.
		/// </summary>
		public async Task<bool> OrderEveryExistsInitialize(string shopNumber, Guid orderUid, CancellationToken cancellationToken = default)
        {
            try
            {
                MpkOrder? order = await orderApiService.GetOrderAsync(shopNumber, orderUid, Shop, OrderStatus.Prepare, cancellationToken);
                if (order != null)
                {
                    Order = order;
                    Order.UpdateStatsAndTotals();

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - initialize order", this, nameof(OrderEveryExistsInitialize))
                    .AddParams("ShopNumber", shopNumber)
                    .AddParams("OrderUid", orderUid.ToString())
                    .Send(null, ex, "SessionService.OrderExistsInitialize", PtLogLevel.Error);
                throw;
            }
        }

		/// <summary>
		/// The new order is built from the current User, Shop and SalesChannel. Unlike the loaders,
		/// it does not recompute totals.
		/// </summary>
		public async Task<bool> OrderNewInitialize(CancellationToken cancellationToken = default)
		{
			try
			{
				MpkOrder? order = await orderApiService.CreateOrderAsync(User, Shop, SalesChannel, cancellationToken);
				if (order != null)
				{
					Order = order;

					return true;
				}

				return false;
			}
			catch (Exception ex)
			{
				PtMpkLogger.Create("Unexpected exception - create order", this, nameof(OrderNewInitialize))
					.Send(null, ex, "SessionService.OrderNewInitialize", PtLogLevel.Error);
				throw;
			}
		}

		/// <summary>
		/// Totals are recomputed before sending so the server receives current stats.
		/// callerMemberName is filled in by the compiler with the calling member's name for the
		/// info log. The order returned by the server replaces Order, so references to the previous
		/// instance go stale.
		/// </summary>
		public async Task<bool> OrderUpdate(bool setOrderNumber = false, [CallerMemberName] string callerMemberName = "")
		{
			try
			{
				Order.UpdateStatsAndTotals();


                try
                {
                    // The log is queued on the thread pool and not awaited, so the save does not
                    // wait for it. Exceptions thrown inside the lambda do not reach the
                    // surrounding catch.
                    Task.Run(() =>
                    {
                        PtMpkLogger.Create("App OrderUpdate info", this, nameof(OrderUpdate))
                                            .SetShop(Shop?.ShopNumber ?? ReferenceBasePage?.ShopNumber)
                                            .SetReference(nameof(MpkOrder), Order.Uid)
                                            .AddParams("OrderNumber", Order.OrderNumber)
                                            .AddParams("CallerMemberName", callerMemberName)
                                            .Send(null, null, nameof(OrderUpdate));
                    });
                }
                catch (Exception)
                {

                }

                MpkOrder? order = await orderApiService.ReplaceOrderAsync(Order, setOrderNumber);
				if (order != null)
				{
					Order = order;

					return true;
				}

				return false;
			}
			catch (Exception ex)
			{
				PtMpkLogger.Create("Unexpected exception - replace order", this, nameof(OrderUpdate))
					.AddParams("SetOrderNumber", setOrderNumber.ToString())
					.Send(null, ex, "SessionService.OrderUpdate", PtLogLevel.Error);
				throw;
			}
		}

		/// <summary>
		/// A null status from the API is treated as removed for the follow-up steps but returned as
		/// false. The steps are: clear the user's current order for this shop, drop Order, create a
		/// new order and link it to the user. If the unlink fails, Order is kept. The return value
		/// does not reflect whether the follow-up steps succeeded.
		/// </summary>
		public async Task<bool> RemoveOrder()
		{
			try
			{
				if (Order != null)
				{
					bool? status = await orderApiService.RemoveOrder(Order);

					if (status == null || status.Value)
					{
						if (await UserUpdateCurrentOrder(Shop.ShopNumber, null))
						{
							await OrderClear();

							if (await OrderNewInitialize())
							{
								await UserUpdateCurrentOrder(Shop.ShopNumber, Order.Uid);
							}
						}
					}

					return status ?? false;
				}

				return false;
			}
			catch (Exception ex)
			{
				PtMpkLogger.Create("Unexpected exception - remove order", this, nameof(RemoveOrder))
					.Send(null, ex, "SessionService.RemoveOrder", PtLogLevel.Error);
				throw;
			}
		}

		/// <summary>
		/// These setters contain no await and complete synchronously.
		/// </summary>
		public async Task OrderClear()
		{
			Order = null;
		}

		public async Task OrderSet(MpkOrder order)
		{
			Order = order;
		}

		/// <summary>
		/// Unlike the loaders above, this has no try/catch, so API exceptions propagate without
		/// being logged. On success the merged order becomes current.
		/// </summary>
		public async Task<bool> MergeInitializeOrder(Guid orderSourceUId, Guid orderDestinationUId, Guid userUid, string shopNumber, CancellationToken cancellationToken = default)
		{
			MpkOrder? order = await orderApiService.MergeOrder(orderSourceUId, orderDestinationUId, shopNumber, userUid, cancellationToken);
			if (order != null)
			{
				Order = order;

				Order.UpdateStatsAndTotals();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Same pattern as MergeInitializeOrder, for an order assigned to newUserUId.
		/// </summary>
		public async Task<bool> RewriteInitializeOrder(Guid orderUId, Guid newUserUId, string shopNumber, CancellationToken cancellationToken = default)
		{
			MpkOrder? order = await orderApiService.RewriteOrder(orderUId, shopNumber, newUserUId, cancellationToken);
			if (order != null)
			{
				Order = order;

				Order.UpdateStatsAndTotals();

				return true;
			}

			return false;
		}

        /// <summary>
        /// Returns false only when the server reports no ETag, meaning the user was deleted or not
        /// found, or when a reload returns null. It returns true when there is no user, when the
        /// ETags match, after a successful reload, and after an exception, which is logged.
        /// </summary>
        public async Task<bool> IsSuccessCheckUserData()
        {
            if (User != null)
            {
                try
                {
                    string? etag = await userApiService.GetUserETag(User.Uid, User.Brand);

                    if (String.IsNullOrEmpty(etag))
                    {
                        // If no main layout is referenced, no modal is shown, but the result is
                        // still false.
                        ReferenceMainLayout?.ModalUserDeletedOrNotFoundShow();

                        return false;
                    }
                    else
                    {
                        if (!User.ETag.Equals(etag, StringComparison.InvariantCultureIgnoreCase))
                        {
                            MpkAppUser? user = await userApiService.GetUser(User.Uid, User.Brand, User.DocumentLink);
                            if (user != null)
                            {
                                // No token or remember-me values are passed, so UserInitialize
                                // does not overwrite stored registered credentials.
                                await UserInitialize(user);

                                return true;
                            }

                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    {
                        PtMpkLog log = LogApiService.GetBaseLog(this);
                        log.Title = "IsSuccessCheckUserData throw an unexpected exception";
                        log.SetException(ex);
                        SendLog(log);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null when no user is set, without calling the API.
        /// </summary>
        public async Task<string> GetUserETag()
		{
			if (User == null)
				return null;

			string? etag = await userApiService.GetUserETag(User.Uid, User.Brand);

			return etag;
		}

		/// <summary>
		/// Sets User and then syncs local storage by user kind. A temporary user saves its uid and
		/// removes the registered token and remember-me flag. A native app user removes all user
		/// data. A registered user removes the temporary uid and saves the token and remember-me
		/// flag only when they are given. ignoreBrowserCache skips every storage step.
		/// </summary>
		public async Task UserInitialize(MpkAppUser user, string registeredUserAuthorizationToken = null, bool? registeredUserRememberMe = null, bool ignoreBrowserCache = false)
		{
			User = user;

			if (user.IsTempUser)
			{
				if (!ignoreBrowserCache)
				{
					await SaveTemporaryUserUId(user.Uid);
					await RemoveRegisteredUserAuthorizationToken();
					await RemoveRegisteredUserRememberMeStatus();
				}
			}
			else if (user.IsNativeAppUser)
			{
				if (!ignoreBrowserCache)
				{
					await RemoveAllUserData();
				}
			}
			else
			{
				if (!ignoreBrowserCache)
				{
					await RemoveTemporaryUserUId();

					if (registeredUserAuthorizationToken != null)
					{
						await SaveRegisteredUserAuthorizationToken(registeredUserAuthorizationToken);
					}

					if (registeredUserRememberMe != null)
					{
						await SaveRegisteredUserRememberMeStatus(registeredUserRememberMe.Value);
					}
				}
			}

			if (!ignoreBrowserCache)
			{
				// Runs for every user kind, so the native app token is removed even after a
				// registered or temporary login.
				await RemoveNativeAppUserAuthorizationToken();
			}

			try
			{
				if (Shop != null)
				{
					// Any exception here, including from this comparison, is swallowed so
					// initialization still reaches the time zone step.
					if (!user.DefaultShopNumber.Equals(Shop.ShopNumber, StringComparison.InvariantCultureIgnoreCase))
					{
						await UserUpdateDefaultShop(Shop.ShopNumber);
					}
				}
			}
			catch (Exception)
			{
			}

			// The time zone is set only once. A later UserInitialize does not replace it, and the
			// country code is null when the user has no default contact address.
			if (UserTimeZone == null)
			{
				UserTimeZone = new PtTimeZone(user.GetDefaultContactAddress()?.CountryIsoCode, null, null);
			}
		}
	}
}
