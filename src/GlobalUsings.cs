global using global::Cyvatra.Libraries.CSharp.AppResult;
global using global::Cyvatra.Libraries.CSharp.Db.Redis.Prefixer;
