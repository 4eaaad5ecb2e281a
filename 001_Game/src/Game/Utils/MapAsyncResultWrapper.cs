/*
 * Presents an AsyncResult<S> as an AsyncResult<T>; reading IsDone after the source finishes maps
 * its data, turning mapper exceptions into error code exception and copying source errors.
 */
using System;

namespace Game.Utils 
{
	public class MapAsyncResultWrapper<S, T> : AsyncResult<T>
	{
		private AsyncResult<S> source;
		private Func<S, T> mapper;

		public MapAsyncResultWrapper(AsyncResult<S> source, Func<S, T> mapper)
		{
			this.source = source;
			this.mapper = mapper;
		}

		public override bool Success 
		{
			// Reading IsDone first runs any pending conversion before the base result is checked.
			get { return IsDone && base.Success; }
		}

		public override bool IsDone 
		{
			get 
			{
				if (!done && source.IsDone) {
					if (source.Success) {
						try {
							FillData(mapper(source.Data));	
						} catch (Exception e) {
							SetError("exception", e.Message);
						}
					} else {
						SetError(source.ErrorCode, source.ErrorMessage);
					}
				}
				return done; 
			}
		}

	}
}
