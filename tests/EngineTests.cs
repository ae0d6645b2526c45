/*
 * Drives the query engine end to end with SQL strings and checks the rendered text of each result
 * set. Run turns any result into one string, with the header line first, and Cores narrows that to
 * core numbers of sys.cpu rows matching a WHERE clause. Most facts read from snapshots/0.xml,
 * whose expected values imply four sys.cpu rows (cores 0 to 3, loads 12.5, 85, 40.25 and NULL,
 * labels cpu_0, cpu%1, cpu_2 and spare) and two net.eth rows. Other facts build engines over a
 * stored snapshot number or live collection, and the last checks error messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Parser;
using Parser.Relative;
using Xunit;

public class EngineTests
{
	/// <summary>
	/// Shared by every fact that passes no engine to Run.
	/// </summary>
	static readonly Engine file = new Engine("snapshots/0.xml");

	/// <summary>
	/// The column names, then each row, cells joined by "," and lines by "|".
	/// </summary>
	static string Run(string sql, Engine engine = null) {
		IResultSet rs = (engine ?? file).Query(sql);
		MetaData meta = rs.getMetaData();
		string[] cells = new string[meta.getColumnCount()];
		for (int i = 0; i < cells.Length; i++)
			cells[i] = meta.getColumnName(i);
		List<string> lines = new List<string> { string.Join(",", cells) };
		while (rs.next()) {
			for (int i = 0; i < cells.Length; i++)
				cells[i] = rs.getString(i) ?? "NULL";
			lines.Add(string.Join(",", cells));
		}
		return string.Join("|", lines);
	}

	static string Cores(string where) {
		return Run("SELECT core FROM sys.cpu WHERE " + where);
	}

	[Fact]
	public void QueriesADataFileAndTheCrossProductOfTables() {
		Assert.Equal("core,sys.cpu.load|0,12.5|1,85|2,40.25|3,NULL", Run("SELECT core, sys.cpu.load FROM sys.cpu"));
		// The star expands to every column of each table, qualified and in FROM order; WHERE core
		// = 0 keeps one cpu row per eth row.
		Assert.Equal("net.eth.port,net.eth.rx,sys.cpu.core,sys.cpu.load,sys.cpu.state,sys.cpu.label|eth0,1200,0,12.5,ok,cpu_0|eth1,NULL,0,12.5,ok,cpu_0",
			Run("SELECT * FROM net.eth, sys.cpu WHERE core = 0;"));
		// 2 ports times 2 cores below 2 gives 4 rows, with the first table varying slowest.
		Assert.Equal("port,core|eth0,0|eth0,1|eth1,0|eth1,1", Run("select port, core from net.eth, sys.cpu where core < 2"));
	}

	[Fact]
	public void FiltersWithComparisonsLogicLikeAndNull() {
		// AND binds tighter than OR: core 2 has load 40.25, which fails load < 20, so only core 1
		// is left.
		Assert.Equal("core|1", Cores("core = 1 OR core = 2 AND load < 20"));
		Assert.Equal("core|0|3", Cores("NOT core = 1 AND (core < 1 OR core >= 3) -- comment"));
		Assert.Equal("core|1|2", Cores("core != 0 AND /* comment */ core <= 2 AND core > 0"));
		// Core 3 drops out along with core 1 because comparing its NULL load is never true.
		Assert.Equal("core|0|2", Cores("load <> 85"));
		Assert.Equal("core|3", Cores("load IS NULL"));
		Assert.Equal("core|0|1|2", Cores("load is not null"));
		// The two underscores match cpu_0, cpu%1 and cpu_2, so only spare (core 3) remains.
		Assert.Equal("core|3", Cores("label NOT LIKE 'cpu__'"));
	}

	[Fact]
	public void LikeMatchesPercentUnderscoreAndEscapedCharacters() {
		Assert.Equal("core|0|1|2", Cores("label LIKE 'cpu_%'"));
		Assert.Equal("core|0|2", Cores("label LIKE 'cpu!_%' ESCAPE '!'"));
		// Only cpu%1 holds a literal percent sign.
		Assert.Equal("core|1", Cores("label LIKE '%!%%' ESCAPE '!'"));
		// Matching is case-sensitive, so nothing is returned, leaving only the header.
		Assert.Equal("core", Cores("label LIKE 'CPU%'"));
	}

	[Fact]
	public void ProjectsColumnsLiteralsAndExpressionsWithNamesAndTypes() {
		string sql = "SELECT core AS c, \"label\", [state] s, sys.cpu.load, load * 2, -core, +1.5, 0x1F, 'it''s', N'x', NULL FROM sys.cpu WHERE core = 1";
		// Unaliased headers repeat the source text exactly, quotes and all, while the values are
		// evaluated: 0x1F gives 31 and 'it''s' gives it's.
		Assert.Equal("c,\"label\",s,sys.cpu.load,load * 2,-core,+1.5,0x1F,'it''s',N'x',NULL|1,cpu%1,hot,85,170,-1,1.5,31,it's,x,NULL", Run(sql));
		MetaData meta = file.Query(sql).getMetaData();
		// The expected codes put NULL at 0, integers at 1, reals at 2 and strings at 3.
		Assert.Equal(new[] { 1, 3, 3, 2, 2, 1, 2, 1, 3, 3, 0 }, Array.ConvertAll(new[] { "c", "\"label\"", "s", "load", "load * 2", "-core", "+1.5", "0x1F", "'it''s'", "N'x'", "NULL" }, meta.getColumnType));
	}

	[Fact]
	public void ArithmeticKeepsIntegersApartFromRealsAndPassesNullOn() {
		// An integer divided by an integer truncates (7 / 2 gives 3), but one real operand keeps
		// the fraction (3.5).
		Assert.Equal("7 / 2,7 / 2.0,7 - 2 * 3,(7 - 2) * -3,load + 1,core - NULL|3,3.5,1,-15,NULL,NULL", Run("SELECT 7 / 2, 7 / 2.0, 7 - 2 * 3, (7 - 2) * -3, load + 1, core - NULL FROM sys.cpu WHERE core = 3"));
		// Every disjunct is either unknown because of NULL or contradictory, so no row qualifies.
		Assert.Equal("core", Cores("load = NULL OR NULL = NULL OR load < 100 AND load > 100"));
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			// The real must still print with a dot under a culture that writes decimal commas.
			Assert.Equal("7 / 2.0|3.5", Run("SELECT 7 / 2.0 FROM sys.cpu WHERE core = 0"));
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void GroupsWithAggregatesAndHaving() {
		string sql = "SELECT state, count(*), sum(load), min(load), max(load), avg(core) FROM sys.cpu GROUP BY state";
		// Groups appear in first-seen order; avg(core) for the ok group is (0 + 2) / 2 = 1 and
		// stays an integer, while off has only a NULL load and so gets NULL sums.
		Assert.Equal("state,count(*),sum(load),min(load),max(load),avg(core)|ok,2,52.75,12.5,40.25,1|hot,1,85,85,85,1|off,1,NULL,NULL,NULL,3", Run(sql));
		MetaData meta = file.Query(sql).getMetaData();
		Assert.Equal(new[] { 3, 1, 2, 2, 2, 1 }, Array.ConvertAll(new[] { "state", "count(*)", "sum(load)", "min(load)", "max(load)", "avg(core)" }, meta.getColumnType));
		Assert.Equal("state|ok|hot", Run("SELECT state FROM sys.cpu GROUP BY state HAVING count(*) > 1 OR max(load) > 80"));
		// core / 2 forms groups {0, 1} and {2, 3}; only the second has min(core) above 1.
		Assert.Equal("core / 2,n|1,2", Run("SELECT core / 2, count(*) n FROM sys.cpu GROUP BY core / 2 HAVING min(core) > 1 AND count(*) = 2"));
	}

	[Fact]
	public void AggregatesSkipNullsHonourDistinctAndAnswerEmptyInput() {
		// sum(distinct core / 2) adds the distinct values {0, 1} to get 1; sum(load * 2) is (12.5
		// + 85 + 40.25) * 2 = 275.5.
		Assert.Equal("count(load),count(all state),count(distinct state),sum(distinct core / 2),sum(load * 2)|3,4,3,1,275.5",
			Run("SELECT count(load), count(all state), count(distinct state), sum(distinct core / 2), sum(load * 2) FROM sys.cpu"));
		// With no input rows, aggregation still yields one row, and the bare column there is NULL.
		Assert.Equal("count(*),max(load),state|0,NULL,NULL", Run("SELECT count(*), max(load), state FROM sys.cpu WHERE core > 99"));
		// HAVING removes that single row, so only the header is left.
		Assert.Equal("count(*)", Run("SELECT count(*) FROM sys.cpu HAVING count(*) > 10"));
	}

	[Fact]
	public void DistinctAndOrderBy() {
		Assert.Equal("state|ok|hot|off", Run("SELECT DISTINCT state FROM sys.cpu"));
		Assert.Equal("rx|NULL|1200", Run("SELECT DISTINCT rx FROM net.eth, sys.cpu ORDER BY 1"));
		// ok ties are broken by core descending: 2 before 0.
		Assert.Equal("state,core|hot,1|off,3|ok,2|ok,0", Run("SELECT state, core FROM sys.cpu ORDER BY 1, 2 DESC"));
		Assert.Equal("s|hot|off|ok", Run("SELECT DISTINCT state AS s FROM sys.cpu ORDER BY s"));
		Assert.Equal("state,count(*)|ok,2|hot,1|off,1", Run("SELECT state, count(*) FROM sys.cpu GROUP BY state ORDER BY count(*) DESC, state"));
		// Counts ascend, and the tie at 1 is broken by state descending, so off comes before hot.
		Assert.Equal("state,n|off,1|hot,1|ok,2", Run("SELECT state, count(*) n FROM sys.cpu GROUP BY state ORDER BY 2, 1 DESC"));
	}

	[Fact]
	public void OrderPutsNullFirstKeepsTiesAndReachesUnselectedColumns() {
		// NULL sorts first ascending and last descending.
		Assert.Equal("core|3|0|2|1", Run("SELECT core FROM sys.cpu ORDER BY load"));
		Assert.Equal("core|1|2|0|3", Run("SELECT core FROM sys.cpu ORDER BY load DESC"));
		Assert.Equal("label|spare|cpu_2|cpu%1|cpu_0", Run("SELECT label FROM sys.cpu ORDER BY core DESC"));
		// Ordinal order puts an underscore above a percent sign, so cpu_0 precedes cpu%1.
		Assert.Equal("l|spare|cpu_2|cpu_0|cpu%1", Run("SELECT label AS l FROM sys.cpu ORDER BY l DESC"));
		// The key is 0, 1, 0 and -3 for cores 0 to 3; the tie at 0 keeps core 0 before core 2.
		Assert.Equal("core|3|0|2|1", Run("SELECT core FROM sys.cpu ORDER BY 0 - core * (core - 2) ASC"));
	}

	[Fact]
	public void QueriesAStoredSnapshotByNumber() {
		Assert.Equal("count(*)|4", Run("SELECT count(*) FROM sys.cpu", new Engine(0)));
		Assert.Throws<SQLException>(() => Run("SELECT count(*) FROM sys.cpu", new Engine(7)));
		Assert.Equal(3, Assert.Throws<SQLException>(() => new Engine(-2)).getErrorCode());
	}

	[Fact]
	public void CollectsLiveSectionsThroughTheProxyOnceEach() {
		Engine live = new Engine(-1);
		Assert.Equal("core,load|0,3.5|1,97", Run("SELECT core, load FROM sys.cpu", live));
		// The live data has 2 cpu rows and 1 eth row, so 2 × 1 × 2 = 4.
		Assert.Equal("count(*)|4", Run("SELECT count(*) FROM sys.cpu, net.eth, sys.cpu", live));
		// rt.xml holds the sys section once even though sys.cpu was named three times.
		Assert.Equal(new[] { "sys", "net" }, XDocument.Load("rt.xml").Root.Elements().Select(e => e.Name.LocalName));
		Assert.Contains("Illegal table name", Assert.Throws<SQLException>(() => Run("SELECT core FROM cpu", live)).Message);
		Assert.Contains("Data collect failed", Assert.Throws<SQLException>(() => Run("SELECT a FROM disk.sda", live)).Message);
	}

	[Fact]
	public void ErrorsEndInAnSqlExceptionWithAMessage() {
		string[][] cases = {
			new[] { "SELECT core FROM", "unexpected end of statement" },
			new[] { "SELECT core, FROM sys.cpu", "unexpected token: FROM" },
			new[] { "SELECT label FROM sys.cpu WHERE label = 'x", "unterminated string" },
			new[] { "SELECT foo FROM sys.cpu", "unknown column: foo" },
			new[] { "SELECT core FROM sys.gpu", "no such table: sys.gpu" },
			new[] { "SELECT core FROM sys.cpu WHERE load", "unexpected node: load" },
			new[] { "SELECT core FROM sys.cpu WHERE count(*) > 1", "Group function not allowed here" },
			new[] { "SELECT label + 1 FROM sys.cpu", "no arithmetic on strings" },
			new[] { "SELECT core FROM sys.cpu WHERE label > 1", "cannot compare a number with a string" },
		};
		foreach (string[] c in cases)
			Assert.Contains(c[1], Assert.Throws<SQLException>(() => Run(c[0])).Message);
	}
}
