/*
 * Reads match logs from the database, with each query opening and disposing its own context from
 * the factory. The parameterless constructor uses a plain BaseContext, and the other constructor
 * accepts any factory that supplies one.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Domain.Entities;
using Data;

namespace Service
{
    public class MatchLogService
    {
        private readonly System.Func<BaseContext> _fabricaContexto;

        public MatchLogService()
            : this(() => new BaseContext())
        {
        }

        public MatchLogService(System.Func<BaseContext> fabricaContexto)
        {
            _fabricaContexto = fabricaContexto;
        }

        public List<MatchLog> ObterLogsDaLuta(int fightId)
        {
            using (var context = _fabricaContexto())
            {
                // The query is read-only, so no tracking is needed, and results come back in order
                // of Time.
                return context.MatchLogs
                    .AsNoTracking()
                    .Where(l => l.FightId == fightId)
                    .OrderBy(l => l.Time)
                    .ToList();
            }
        }

        public HashSet<int> ObterLutasComLog(IEnumerable<int>? fightIds)
        {
            // A null or empty input returns an empty set without opening a context. Duplicates are
            // removed before the list is used in the Contains filter.
            var ids = fightIds?.Distinct().ToList() ?? new List<int>();
            if (ids.Count == 0)
            {
                return new HashSet<int>();
            }

            using (var context = _fabricaContexto())
            {
                return context.MatchLogs
                    .AsNoTracking()
                    .Where(l => ids.Contains(l.FightId))
                    .Select(l => l.FightId)
                    .Distinct()
                    .ToHashSet();
            }
        }
    }
}
